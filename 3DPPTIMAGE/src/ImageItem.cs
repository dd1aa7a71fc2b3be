namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The kinds of picture a confirm before inserting is asked for, by the number ImageLoader
    /// passes to the confirm (0 for a still picture, 1 for a GIF).
    /// </summary>
    public static class ImageItem
    {
        public enum ImageType
        {
            NORMAL = 0,
            GIF = 1,
        }
    }
}
