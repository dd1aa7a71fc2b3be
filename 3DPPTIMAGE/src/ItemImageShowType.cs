namespace _3DPPT_IMAGE
{
    /// <summary>
    /// How a photo wall sizes its pictures.
    /// </summary>
    public enum ItemImageShowType
    {
    }
}
