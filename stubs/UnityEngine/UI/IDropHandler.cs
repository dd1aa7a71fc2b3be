// Stand-in for Unity's engine (UnityEngine.dll): the IDropHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }
}
