// Stand-in for Unity's engine (UnityEngine.dll): texture wrap modes
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
