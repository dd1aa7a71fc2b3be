namespace PriviZo.PPTParse
{
    /// <summary>
    /// Where a tiled picture fill is anchored.
    /// </summary>
    public enum Align
    {
        LeftTop,
        Top,
        RightTop,
        Left,
        Center,
        Right,
        LeftBottom,
        Bottom,
        RightBottom,
    }
}
