namespace _3DPPT_IMAGE
{
    /// <summary>
    /// How a photo wall plays in a show.
    /// </summary>
    public enum PhotoWallPlayMode
    {
        Normal,
    }
}
