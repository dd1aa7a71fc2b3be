namespace RenleNix.UISystem
{
    /// <summary>
    /// A dialog that says whether a click outside its background still counts as its own.
    /// </summary>
    public interface IClickTarget
    {
        bool IsClickTarget();
    }
}
