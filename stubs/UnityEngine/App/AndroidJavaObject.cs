// Stand-in for Unity's engine (UnityEngine.dll): a Java object is a handle on the Android app's side. This
// host has no Java VM: the one object that exists is the player's current activity, the app stand-in
// (AndroidActivityStandIn), whose methods take the calls by name; creating any other throws.
using System;
using System.Reflection;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        private readonly object _target;

        internal AndroidJavaObject()
        {
            throw new PlatformNotSupportedException("AndroidJavaObject is available on Android only");
        }

        internal AndroidJavaObject(object target)
        {
            _target = target;
        }

        public IntPtr GetRawObject() { return IntPtr.Zero; }

        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Invoke(methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object value = _target.GetType().GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
            return (FieldType)(value is AndroidJavaObject || value == null ? value : new AndroidJavaObject(value));
        }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo method = _target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance);
            if (method == null)
                throw new MissingMethodException(_target.GetType().Name, methodName);
            return method.Invoke(_target, args);
        }

        public void Dispose() { }
    }
}
