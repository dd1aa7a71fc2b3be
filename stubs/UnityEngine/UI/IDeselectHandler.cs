// Stand-in for Unity's engine (UnityEngine.dll): the IDeselectHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }
}
