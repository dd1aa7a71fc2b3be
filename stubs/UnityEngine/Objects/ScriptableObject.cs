// Stand-in for Unity's engine (UnityEngine.dll): a data object that lives outside game objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Register();
            return so;
        }

        internal void Register()
        {
            s_All.Add(this);
            MonoBehaviour.CallOn(this, "Awake");
            MonoBehaviour.CallOn(this, "OnEnable");
        }

        internal override void DestroyNow()
        {
            MonoBehaviour.CallOn(this, "OnDisable");
            MonoBehaviour.CallOn(this, "OnDestroy");
            s_All.Remove(this);
            base.DestroyNow();
        }
    }
}
