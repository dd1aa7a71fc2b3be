// Stand-in for Unity's engine (UnityEngine.dll): render texture colour space conversion modes
namespace UnityEngine
{
    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }
}
