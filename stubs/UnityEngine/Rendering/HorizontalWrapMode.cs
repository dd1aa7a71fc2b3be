// Stand-in for Unity's engine (UnityEngine.dll): horizontal text overflow modes
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }
}
