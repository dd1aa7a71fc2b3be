// Stand-in for Unity's engine (UnityEngine.dll): the ICancelHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }
}
