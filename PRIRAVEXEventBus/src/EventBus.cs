using System;
using System.Collections.Generic;
using System.Reflection;

namespace PRIRAVEXEventBus
{
    /// <summary>
    /// Sends an event to the listeners of its type that take its class, in the order they were
    /// added. A listener may add or remove listeners while it runs; that takes effect from the next
    /// dispatch.
    /// </summary>
    public class EventBus
    {
        private static EventBus instance = null;

        private Dictionary<BaseEventType, List<Delegate>> dicListeners = new Dictionary<BaseEventType, List<Delegate>>();

        public static EventBus Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventBus();
                }
                return instance;
            }
        }

        protected EventBus()
        {
        }

        public void AddListener<T>(BaseEventType type, Action<T> callback) where T : BaseEvent
        {
            AddListener(type, (Delegate)callback);
        }

        /// <summary>
        /// The callback takes the event's own class as its one parameter.
        /// </summary>
        public void AddListener(BaseEventType type, Delegate callback)
        {
            if (type == null || callback == null)
            {
                return;
            }
            List<Delegate> listeners;
            if (!dicListeners.TryGetValue(type, out listeners))
            {
                listeners = new List<Delegate>();
                dicListeners[type] = listeners;
            }
            if (!listeners.Contains(callback))
            {
                listeners.Add(callback);
            }
        }

        public void RemoveListener<T>(BaseEventType type, Action<T> callback) where T : BaseEvent
        {
            RemoveListener(type, (Delegate)callback);
        }

        public void RemoveListener(BaseEventType type, Delegate callback)
        {
            List<Delegate> listeners;
            if (type != null && dicListeners.TryGetValue(type, out listeners))
            {
                listeners.Remove(callback);
            }
        }

        /// <summary>
        /// False when no listener of the event's type takes the event's class.
        /// </summary>
        public bool DispatchEvent<T>(T e) where T : BaseEvent
        {
            List<Delegate> listeners;
            if (e == null || e.EventType == null || !dicListeners.TryGetValue(e.EventType, out listeners))
            {
                return false;
            }
            bool handled = false;
            Delegate[] callbacks = listeners.ToArray();
            for (int i = 0; i < callbacks.Length; i++)
            {
                Action<T> callback = callbacks[i] as Action<T>;
                if (callback != null)
                {
                    handled = true;
                    callback(e);
                }
                else if (TakesEvent(callbacks[i], e))
                {
                    handled = true;
                    callbacks[i].DynamicInvoke(e);
                }
            }
            return handled;
        }

        private static bool TakesEvent(Delegate callback, BaseEvent e)
        {
            ParameterInfo[] parameters = callback.Method.GetParameters();
            return parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(e);
        }
    }
}
