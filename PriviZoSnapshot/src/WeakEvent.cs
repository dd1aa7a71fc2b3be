/*
 * Keeps event handlers through weak references, so a subscriber can be garbage collected without
 * unsubscribing. The static constructor checks T once per closed type: it must be a void delegate
 * taking (object, EventArgs or a subclass). Add splits each handler into a weak reference to its
 * target plus its MethodInfo. Remove matches on that same pair. Raise calls each live handler by
 * reflection, logs any handler exception, and then prunes instance handlers whose target has been
 * collected. Static handlers are never pruned, because their target is null by design.
 */
namespace PriviZo.Snapshot{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;

    /// <summary>
    /// Save the weak references of Event
    /// </summary>
    public class WeakEvent<T> where T : class
    {
        /// <summary>
        /// Each entry pairs a weakly held target with a method. The list also serves as the lock
        /// object for Add, Remove and ClearUp.
        /// </summary>
        private List<WeakDelegate> listWeakDelegates = new List<WeakDelegate>();

        /// <summary>
        /// Static construct method
        /// </summary>
        static WeakEvent()
        {
            // An exception thrown here reaches callers as a TypeInitializationException on the
            // first use of WeakEvent<T>.
            if (!typeof(T).IsSubclassOf(typeof(Delegate)))
            {
                throw (new ArgumentException("T must be a delegate type"));
            }

            // Every delegate type declares an Invoke method with the delegate's own signature, so
            // checking Invoke checks the handler signature.
            MethodInfo invoke = typeof(T).GetMethod("Invoke");
            if (invoke == null || invoke.GetParameters().Length != 2)
            {
                throw (new ArgumentException("T must be a delegate type taking 2 parameters"));
            }

            // The first parameter must be exactly object; a more specific sender type fails this
            // check.
            if (invoke.GetParameters()[0].ParameterType != typeof(System.Object))
            {
                throw (new ArgumentException("The first delegate parameter must be of type 'object'"));
            }
            ParameterInfo _ParamInfo = invoke.GetParameters()[1];
            // IsAssignableFrom accepts EventArgs itself or any subclass, such as
            // SnapshotEventArgs.
            if (!typeof(System.EventArgs).IsAssignableFrom(_ParamInfo.ParameterType))
            {
                throw (new ArgumentException("The second delegate parameter must be derived from type 'EventArgs'"));
            }

            if (invoke.ReturnType != typeof(void))
            {
                throw (new ArgumentException("The delegate return type must be void."));
            }
        }

        /// <summary>
        /// Add weak references
        /// </summary>
        /// <param name="eventHandler">Delegate event</param>
        public void Add(T eventHandler)
        {
            if (eventHandler != null)
            {
                try
                {
                    // The double cast is needed because T is constrained only to class. The static
                    // constructor has already ensured that T is a delegate.
                    Delegate d = (Delegate)(object)eventHandler;
                    lock (listWeakDelegates)
                    {
                        // Only the target and method are kept, not the delegate itself, so the
                        // list holds no strong reference to the subscriber. For a static method
                        // the target is null.
                        WeakDelegate weakDelegate = new WeakDelegate(d.Target, d.Method);
                        listWeakDelegates.Add(weakDelegate);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Remove a week reference
        /// </summary>
        /// <param name="eventHandler">Delegate event</param>
        public void Remove(T eventHandler)
        {
            if (eventHandler != null)
            {
                try
                {
                    Delegate d = (Delegate)(object)eventHandler;
                    lock (listWeakDelegates)
                    {
                        // Walking backwards keeps indices valid while removing. Dead entries met
                        // before the match are pruned along the way. The loop stops at the first
                        // match, so a handler added twice needs two Remove calls.
                        for (int i = listWeakDelegates.Count - 1; i >= 0; i--)
                        {
                            WeakDelegate weakDelegate = listWeakDelegates[i];
                            object target = weakDelegate.Refrence.Target;
                            // A null target on an instance method means its object was collected,
                            // whereas static methods always have a null target.
                            if (target == null && !weakDelegate.Method.IsStatic)
                            {
                                listWeakDelegates.RemoveAt(i);
                            }
                            else if (target == d.Target && weakDelegate.Method == d.Method)
                            {
                                listWeakDelegates.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clean up the invalid weak references
        /// </summary>
        private void ClearUp()
        {
            try
            {
                lock (listWeakDelegates)
                {
                    // This keeps the same rule as Remove: drop an entry only when its target is
                    // gone and the method is not static.
                    listWeakDelegates.RemoveAll(e => e.Refrence != null && !e.Refrence.IsAlive && !e.Method.IsStatic);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Excuet weak references delegate event
        /// </summary>
        /// <param name="sender">Send of object</param>
        /// <param name="e">Event arg</param>
        public void Raise(object sender, EventArgs e)
        {
            // Handlers run over a snapshot, so a handler may call Add or Remove during Raise
            // without disturbing this loop.
            WeakDelegate[] copy = listWeakDelegates.ToArray();
            if (copy != null && copy.Length > 0)
            {
                object[] args = new object[] { sender, e };
                bool clearup = false;
                for (int i = 0; i < copy.Length; i++)
                {
                    WeakDelegate weakDelegate = copy[i];
                    if (weakDelegate.Refrence != null)
                    {
                        object target = weakDelegate.Refrence.Target;
                        // A static method is invoked with a null target. An instance method whose
                        // target was collected is skipped and marked for cleanup.
                        if (target != null || weakDelegate.Method.IsStatic)
                        {
                            try
                            {
                                // A handler that throws is logged here instead of propagating, so
                                // the remaining handlers still run.
                                weakDelegate.Method.Invoke(target, args);
                            }
                            catch (Exception ex)
                            {
                                string message = string.Format("Invoke Delegate Error! Target is {0}, Method is {1}", (target == null) ? string.Empty : target.GetType().ToString(), weakDelegate.Method.Name);
                                string info = string.Format("{0}:{1}\r\n{2}", ex.Source, ex.Message, ex.StackTrace);
                                Debug.LogError(string.Format("{0}\r\n{1}", message, info));
                            }
                        }
                        else
                        {
                            // Cleanup waits until after the loop, so pruning happens once per
                            // Raise rather than once per dead entry.
                            clearup = true;
                        }
                    }
                }

                if (clearup)
                {
                    ClearUp();
                }
            }
        }

        /// <summary>
        /// WeakEvent weak reference structure
        /// </summary>
        private class WeakDelegate
        {
            /// <summary>
            /// Weak references
            /// </summary>
            private WeakReference refrence;
            /// <summary>
            /// Information of Method
            /// </summary>
            private MethodInfo method;

            /// <summary>
            /// Weak references
            /// </summary>
            public WeakReference Refrence
            {
                get
                {
                    return refrence;
                }
                set
                {
                    refrence = value;
                }
            }

            /// <summary>
            /// Information of Method
            /// </summary>
            public MethodInfo Method
            {
                get
                {
                    return method;
                }
                set
                {
                    method = value;
                }
            }

            /// <summary>
            /// Construct method
            /// </summary>
            /// <param name="target">Caller</param>
            /// <param name="methodInfo">Information of Method</param>
            public WeakDelegate(object target, MethodInfo methodInfo)
            {
                // The weak reference does not keep the target alive. Its Target becomes null once
                // the object is collected, which Remove, ClearUp and Raise all test.
                refrence = new WeakReference(target);
                method = methodInfo;
            }
        }
    }
}
