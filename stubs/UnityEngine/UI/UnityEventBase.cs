// Stand-in for Unity's engine (UnityEngine.dll): UnityEventBase, the runtime listener list of a UnityEvent
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract partial class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();
        // A view's persistent listeners: they are copied with the object (their targets remapped to the
        // clones), which runtime listeners are not, and run first.
        private readonly List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        [Serializable]
        private sealed class PersistentCall
        {
            public Object target;
            public string method;
        }

        internal void AddPersistentCall(Object target, string method)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, method = method });
        }

        protected void InvokePersistentCalls(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
                call.target.GetType().GetMethod(call.method, Array.ConvertAll(args, a => a.GetType())).Invoke(call.target, args);
        }

        protected void AddCall(Delegate call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] GetCalls()
        {
            return m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }
    }
}
