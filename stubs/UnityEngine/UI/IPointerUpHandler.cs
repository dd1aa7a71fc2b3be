// Stand-in for Unity's engine (UnityEngine.dll): the IPointerUpHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
