// Stand-in for Unity's engine (UnityEngine.dll): when a [RuntimeInitializeOnLoadMethod] method runs.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }
}
