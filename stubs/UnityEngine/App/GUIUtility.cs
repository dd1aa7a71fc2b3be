// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine
{
    public static partial class GUIUtility
    {
    }
}
