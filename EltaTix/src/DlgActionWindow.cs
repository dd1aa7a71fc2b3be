namespace EltaTix
{
    /// <summary>
    /// The action window's state that the action list reads: set while the window is on its first
    /// start, when every action click adds to the selection.
    /// </summary>
    public class DlgActionWindow
    {
        public static bool firstStart = false;
    }
}
