/*
 * Dispatches one event to the enabled components on a GameObject that implement a given handler
 * interface. Execute borrows a pooled list, GetEventList fills it using ShouldSendToComponent, and
 * each match is handed with the event data to the caller's delegate. A failed cast or a throwing
 * delegate is logged, and the loop goes on to the next handler. ValidateEventData lets a delegate
 * turn the shared EventDataBase into its concrete payload type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SylaTec
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, EventDataBase data);

        /// <summary>
        /// Throws ArgumentException naming both types when data is not a T; otherwise returns it
        /// cast to T.
        /// </summary>
        public static T ValidateEventData<T>(EventDataBase data) where T : class
        {
            if ((data as T) == null)
                throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
            return data as T;
        }

        /// <summary>
        /// Handler lists shared across calls; the release action clears each list, so a reused list
        /// starts empty.
        /// </summary>
        private static readonly ObjectPool<List<IEventInterfaces>> s_HandlerListPool = new ObjectPool<List<IEventInterfaces>>(null, l => l.Clear());


        public static bool Execute<T>(GameObject target, EventDataBase eventData, EventFunction<T> functor) where T : IEventInterfaces
        {
            var internalHandlers = s_HandlerListPool.Get();
            GetEventList<T>(target, internalHandlers);

            for (var i = 0; i < internalHandlers.Count; i++)
            {
                T arg;
                try
                {
                    // A failed cast is logged with both type names and only that handler is
                    // skipped.
                    arg = (T)internalHandlers[i];
                }
                catch (Exception e)
                {
                    Debug.LogException(new Exception(string.Format("Type {0} expected {1} received.", typeof(T).Name, internalHandlers[i].GetType().Name), e));
                    continue;
                }

                try
                {
                    functor(arg, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // Count is read before Release because releasing clears the list; the result is true
            // when at least one handler matched, even if its delegate threw.
            var internalHandlersCount = internalHandlers.Count;
            s_HandlerListPool.Release(internalHandlers);
            return internalHandlersCount > 0;
        }

        static void GetEventList<T>(GameObject go, IList<IEventInterfaces> results) where T : IEventInterfaces
        {
            if (results == null)
                throw new ArgumentException("Results array is null", "results");

            // A null target adds nothing, so Execute then returns false.
            if (go == null)
                return;

            // Pooled component buffer, released once matching is done.
            var components = ListPool<Component>.Get();
            go.GetComponents(components);

            for (var i = 0; i < components.Count; i++)
            {
                if (ShouldSendToComponent<T>(components[i]))
                    results.Add(components[i] as IEventInterfaces);
            }
            ListPool<Component>.Release(components);
        }

        static bool ShouldSendToComponent<T>(Component component) where T : IEventInterfaces
        {
            if (!(component is T))
                return false;

            var behaviour = component as Behaviour;
            // Components that are not Behaviours have no enabled flag and always qualify; disabled
            // Behaviours are skipped.
            return behaviour == null || behaviour.enabled;
        }
    }
}
