namespace _3DPPT_IMAGE
{
    /// <summary>
    /// A photo wall's display settings: layout, picture size and play mode.
    /// </summary>
    public interface IItemDataPhotoWall
    {
        PhotoWallShowType ShowType { get; }
        ItemImageShowType ImageShowType { get; }
        PhotoWallPlayMode PlayMode { get; }
    }
}
