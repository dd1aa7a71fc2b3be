// Stand-in for Unity's engine (UnityEngine.dll): members of other areas' types that the Objects area needs.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
