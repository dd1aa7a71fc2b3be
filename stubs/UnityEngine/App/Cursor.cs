// Stand-in for Unity's engine (UnityEngine.dll): the mouse cursor of a player without a display
namespace UnityEngine
{
    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
