// Stand-in for Unity's engine (UnityEngine.dll): the IPointerDownHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
