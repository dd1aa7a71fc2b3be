// Stand-in for Unity's engine (UnityEngine.dll): colour spaces
namespace UnityEngine
{
    public enum ColorSpace
    {
        Uninitialized = -1,
        Gamma = 0,
        Linear = 1
    }
}
