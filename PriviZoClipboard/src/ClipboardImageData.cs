namespace PriviZo.Clipboard
{
    /// <summary>
    /// Image bytes copied from the system clipboard, as the system hands them over.
    /// </summary>
    public class ClipboardImageData : ClipboardData
    {
        public byte[] Content;
    }
}
