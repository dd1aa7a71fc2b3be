/*
 * Internal action kinds for photo wall items, visible only within this assembly.
 */
namespace EltaTix.UI.PhotoWall
{
    internal enum UIItemActionType
    {
        ItemImageShowType,
        PhotoWallPlayMode,
    }
}
