// Stand-in for Unity's engine (UnityEngine.dll): the ISelectHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }
}
