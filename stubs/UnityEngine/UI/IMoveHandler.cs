// Stand-in for Unity's engine (UnityEngine.dll): the IMoveHandler event handler interface
namespace UnityEngine.EventSystems
{
    public partial interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }
}
