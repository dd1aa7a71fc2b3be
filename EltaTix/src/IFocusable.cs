namespace EltaTix
{
    /// <summary>
    /// An object that FocusControl can give focus to and take it from.
    /// </summary>
    public interface IFocusable
    {
        void GotFocus();
        void LostFocus();
    }
}
