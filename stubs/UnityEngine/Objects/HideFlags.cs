// Stand-in for Unity's engine (UnityEngine.dll): how an object is kept out of saving and view.
namespace UnityEngine
{
    [System.Flags]
    public enum HideFlags
    {
        None = 0,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
