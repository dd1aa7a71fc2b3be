namespace EltaTix
{
    /// <summary>
    /// A context menu that leaves the keyboard alone when it gets focus, for menus opened while
    /// playing.
    /// </summary>
    internal class DlgNoFocusContextMenu : DlgContextMenu
    {
        public override void GotFocus()
        {
        }

        public override void LostFocus()
        {
        }
    }
}
