// Stand-in for Unity's engine (UnityEngine.dll): render texture formats
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }
}
