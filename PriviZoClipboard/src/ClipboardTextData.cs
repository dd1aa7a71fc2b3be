namespace PriviZo.Clipboard
{
    /// <summary>
    /// Text copied from the system clipboard.
    /// </summary>
    public class ClipboardTextData : ClipboardData
    {
        public string Content;
    }
}
