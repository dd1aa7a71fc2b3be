// Stand-in for Unity's engine (UnityEngine.dll): the IPointerExitHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}
