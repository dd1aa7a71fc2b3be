// Stand-in for Unity's engine (UnityEngine.dll): JNI helpers exist on Android only; on this Linux player a call throws
using System;

namespace UnityEngine
{
    public static partial class AndroidJNIHelper
    {
        public static IntPtr ConvertToJNIArray(Array array)
        {
            throw new PlatformNotSupportedException("AndroidJNIHelper is available on Android only");
        }

        public static IntPtr GetMethodID(IntPtr javaClass, string methodName)
        {
            throw new PlatformNotSupportedException("AndroidJNIHelper is available on Android only");
        }
    }
}
