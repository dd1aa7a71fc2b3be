// Stand-in for Unity's engine (UnityEngine.dll): texture sampling modes
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }
}
