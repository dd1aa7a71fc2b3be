namespace GarreLor
{
    /// <summary>
    /// Requested logo width; ImageSizeModel turns it into the "&amp;size=" query.
    /// </summary>
    public enum ImageSize
    {
        None,
        Size80,
        Size120,
        Size160,
        Size240,
        Size320,
        Size480,
        Size640,
        Size960,
        Size1080,
        Size1200,
    }
}
