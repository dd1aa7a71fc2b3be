// Stand-in for Unity's engine (UnityEngine.dll): vertical text overflow modes
namespace UnityEngine
{
    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }
}
