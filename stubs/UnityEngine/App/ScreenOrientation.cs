// Stand-in for Unity's engine (UnityEngine.dll): screen orientations
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        LandscapeLeft = 3
    }
}
