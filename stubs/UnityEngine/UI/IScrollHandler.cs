// Stand-in for Unity's engine (UnityEngine.dll): the IScrollHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
