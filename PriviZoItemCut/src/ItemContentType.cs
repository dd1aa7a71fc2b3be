namespace PriviZo.ItemCut
{
    /// <summary>
    /// What the cropped item shows.
    /// </summary>
    public enum ItemContentType
    {
        IMAGE = 0,
        BACKIMAGE,
    }
}
