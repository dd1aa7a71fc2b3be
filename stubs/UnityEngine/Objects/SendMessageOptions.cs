// Stand-in for Unity's engine (UnityEngine.dll): whether a sent message needs a receiver.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
