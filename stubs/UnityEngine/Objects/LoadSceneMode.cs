// Stand-in for Unity's engine (UnityEngine.dll): how a scene load treats the loaded scenes.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
