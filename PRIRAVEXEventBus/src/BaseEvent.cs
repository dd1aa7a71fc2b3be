namespace PRIRAVEXEventBus
{
    public class BaseEvent
    {
        public BaseEventType EventType { get; private set; }

        public BaseEvent(BaseEventType type)
        {
            EventType = type;
        }
    }
}
