// Stand-in for Unity's engine (UnityEngine.dll): the IDragHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
