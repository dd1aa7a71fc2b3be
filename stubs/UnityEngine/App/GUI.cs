// Stand-in for Unity's engine (UnityEngine.dll): immediate-mode GUI of a player that draws nothing, so no button is ever clicked
namespace UnityEngine
{
    public partial class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
