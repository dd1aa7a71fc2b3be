// Stand-in for Unity's engine (UnityEngine.dll): immediate-mode GUI layout of a player that draws nothing, so no button is ever clicked
namespace UnityEngine
{
    public partial class GUILayout
    {
        public static bool Button(string text) { return false; }
    }
}
