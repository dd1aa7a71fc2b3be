// Stand-in for Unity's engine (UnityEngine.dll): gizmo drawing (draws nothing; the scripts call no member of it).
namespace UnityEngine
{
    public static partial class Gizmos
    {
    }
}
