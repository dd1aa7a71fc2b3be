// Stand-in for Unity's engine (UnityEngine.dll): light kinds
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }
}
