// Stand-in for Unity's engine (UnityEngine.dll): the IInitializePotentialDragHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }
}
