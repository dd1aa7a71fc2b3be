// Stand-in for Unity's engine (UnityEngine.dll): a JNI call argument
using System;

namespace UnityEngine
{
    public partial struct jvalue
    {
        public IntPtr l;
    }
}
