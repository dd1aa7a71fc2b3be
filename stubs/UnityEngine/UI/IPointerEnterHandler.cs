// Stand-in for Unity's engine (UnityEngine.dll): the IPointerEnterHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }
}
