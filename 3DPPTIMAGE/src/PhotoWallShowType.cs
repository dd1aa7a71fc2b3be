namespace _3DPPT_IMAGE
{
    /// <summary>
    /// How a photo wall lays out and animates its pictures.
    /// </summary>
    public enum PhotoWallShowType
    {
        order1,
    }
}
