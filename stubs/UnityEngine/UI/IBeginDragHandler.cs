// Stand-in for Unity's engine (UnityEngine.dll): the IBeginDragHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}
