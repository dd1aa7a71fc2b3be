namespace _3DPPT_IMAGE
{
    /// <summary>
    /// The colour mode a formula image is saved with; the files name no mode.
    /// </summary>
    public enum ImageColorMode
    {
    }
}
