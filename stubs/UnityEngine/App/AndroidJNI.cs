// Stand-in for Unity's engine (UnityEngine.dll): raw JNI exists on Android only; on this Linux player a call throws
using System;

namespace UnityEngine
{
    public static partial class AndroidJNI
    {
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            throw new PlatformNotSupportedException("AndroidJNI is available on Android only");
        }
    }
}
