// Stand-in for Unity's engine (UnityEngine.dll): texture pixel formats (the stand-in keeps every texture as 32-bit RGBA pixels)
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        BGRA32 = 14
    }
}
