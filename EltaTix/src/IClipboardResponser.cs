namespace EltaTix
{
    /// <summary>
    /// The area that copy, cut and paste act on while it holds focus.
    /// </summary>
    public interface IClipboardResponser
    {
        void Copy();
        void Cut();
        void Paste();
        int GetCutCopyTargetCount();
    }
}
