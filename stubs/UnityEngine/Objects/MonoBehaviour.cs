// Stand-in for Unity's engine (UnityEngine.dll): a script component; its lifecycle methods are found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;

        internal override void OnActiveChanged(bool active)
        {
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Call("Awake");
                if (m_Destroyed)
                    return;
            }
            if (!active)
                EngineLoop.StopCoroutines(this, null);
            base.OnActiveChanged(active);
        }

        internal override void OnEnabledChanged(bool enabled)
        {
            if (enabled)
            {
                Call("OnEnable");
                if (!m_Started)
                    EngineLoop.s_PendingStart.Add(this);
            }
            else
                Call("OnDisable");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Methods.TryGetValue(type, out methods))
                s_Methods[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo m;
            if (!methods.TryGetValue(name, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[name] = m;
            }
            return m;
        }

        // Calls a parameterless method by name; an exception is logged and the loop goes on, as in Unity.
        internal void Call(string method)
        {
            IEnumerator routine = CallOn(this, method) as IEnumerator;
            if (routine != null)
                StartCoroutine(routine);
        }

        internal static object CallOn(Object target, string method)
        {
            MethodInfo m = FindMethod(target.GetType(), method);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.m_Active)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.m_Done = true;
        }

        // Only coroutines started by name can be stopped by name; none are started that way here.
        public void StopCoroutine(string methodName) { }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }
    }
}
