namespace PRIRAVEXEventBus
{
    /// <summary>
    /// Key of a listener list: each event class holds its own instances, so two instances with the
    /// same operation are still two keys.
    /// </summary>
    public class BaseEventType
    {
        public EventOperationEnum Operation { get; private set; }

        public BaseEventType(EventOperationEnum operation)
        {
            Operation = operation;
        }
    }
}
