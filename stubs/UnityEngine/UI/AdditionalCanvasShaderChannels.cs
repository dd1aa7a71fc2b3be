// Stand-in for Unity's engine (UnityEngine.dll): AdditionalCanvasShaderChannels
namespace UnityEngine
{
    [System.Flags]
    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16
    }
}
