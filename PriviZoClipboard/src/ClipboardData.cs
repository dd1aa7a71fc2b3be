namespace PriviZo.Clipboard
{
    /// <summary>
    /// Base of the items the clipboard holds; each kind carries its own content.
    /// </summary>
    public abstract class ClipboardData
    {
    }
}
