// Stand-in for Unity's engine (UnityEngine.dll): the IUpdateSelectedHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IUpdateSelectedHandler : IEventSystemHandler
    {
        void OnUpdateSelected(BaseEventData eventData);
    }
}
