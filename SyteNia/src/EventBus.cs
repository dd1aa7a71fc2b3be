namespace SyteNia
{
    /// <summary>
    /// The editor's event bus under this namespace's name: Instance is PRIRAVEXEventBus's one bus.
    /// </summary>
    public class EventBus : PRIRAVEXEventBus.EventBus
    {
        protected EventBus()
        {
        }
    }
}
