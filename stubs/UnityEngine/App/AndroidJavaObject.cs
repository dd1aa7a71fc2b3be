// Stand-in for Unity's engine (UnityEngine.dll): Java objects exist on Android only; on this Linux player creating one throws
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject()
        {
            throw new PlatformNotSupportedException("AndroidJavaObject is available on Android only");
        }

        public IntPtr GetRawObject() { return IntPtr.Zero; }

        public IntPtr GetRawClass() { return IntPtr.Zero; }

        public void Call(string methodName, params object[] args) { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

        public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

        public void Dispose() { }
    }
}
