// Stand-in for Unity's engine (UnityEngine.dll): the IPointerClickHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
