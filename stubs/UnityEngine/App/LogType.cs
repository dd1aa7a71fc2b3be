// Stand-in for Unity's engine (UnityEngine.dll): log message kinds
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
