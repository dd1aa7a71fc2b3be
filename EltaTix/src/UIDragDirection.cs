/*
 * Drag directions by compass point, with None as the zero default.
 */
namespace EltaTix
{
    /// <summary>
    /// 界面拖动方向
    /// </summary>
    public enum UIDragDirection
    {
        None,
        East,
        West,
        North,
        South,
        SouthEast,
        SouthWest,
        NorthWest,
        NorthEast,
    }
}
