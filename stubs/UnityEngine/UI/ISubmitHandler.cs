// Stand-in for Unity's engine (UnityEngine.dll): the ISubmitHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }
}
