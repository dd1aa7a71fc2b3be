// Stand-in for Unity's engine (UnityEngine.dll): what a camera clears its target to
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }
}
