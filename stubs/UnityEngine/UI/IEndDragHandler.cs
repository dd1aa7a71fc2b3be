// Stand-in for Unity's engine (UnityEngine.dll): the IEndDragHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
