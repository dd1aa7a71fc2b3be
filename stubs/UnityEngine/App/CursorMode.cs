// Stand-in for Unity's engine (UnityEngine.dll): cursor rendering modes
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0
    }
}
