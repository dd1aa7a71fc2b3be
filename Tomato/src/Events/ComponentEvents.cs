using System;

namespace Tomato.Events
{
    /// <summary>
    /// Events the components publish through IEventAggregator.
    /// </summary>
    public static class ComponentEvents
    {
        /// <summary>
        /// Asks for the welcome window; its subscriber opens it.
        /// </summary>
        public class StartWelcomeWindowEvent
        {
            private Action _handlers;

            public void Subscribe(Action handler)
            {
                _handlers += handler;
            }

            public void Publish()
            {
                if (_handlers != null)
                {
                    _handlers();
                }
            }
        }
    }
}
