// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.Events
{
    public partial class UnityEvent : UnityEventBase
    {
    }
}
