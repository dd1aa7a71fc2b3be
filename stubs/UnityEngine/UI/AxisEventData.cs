// Stand-in for Unity's engine (UnityEngine.dll): AxisEventData, the data of a move (arrow key) event
namespace UnityEngine.EventSystems
{
    public partial class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
