namespace PRIRAVEXEventBus
{
    /// <summary>
    /// Key of a listener list. Two instances with the same operation are the same key, so event
    /// classes that share an operation reach each other's listeners; the bus hands an event only to
    /// listeners that take its class.
    /// </summary>
    public class BaseEventType
    {
        public EventOperationEnum Operation { get; private set; }

        public BaseEventType(EventOperationEnum operation)
        {
            Operation = operation;
        }

        public override bool Equals(object obj)
        {
            BaseEventType other = obj as BaseEventType;
            return other != null && other.Operation == Operation;
        }

        public override int GetHashCode()
        {
            return Operation.GetHashCode();
        }
    }
}
