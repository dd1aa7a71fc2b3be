namespace Tomato.Events
{
    public interface IEventAggregator
    {
        /// <summary>
        /// The one event object of this type, shared by its publishers and subscribers.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : new();
    }
}
