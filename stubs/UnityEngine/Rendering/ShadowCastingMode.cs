// Stand-in for Unity's engine (UnityEngine.dll): shadow casting modes; the scripts name the UnityEngine.Rendering namespace.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
