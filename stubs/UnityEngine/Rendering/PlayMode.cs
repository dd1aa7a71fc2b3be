// Stand-in for Unity's engine (UnityEngine.dll): legacy animation play modes (the scripts name none of them).
namespace UnityEngine
{
    public enum PlayMode
    {
    }
}
