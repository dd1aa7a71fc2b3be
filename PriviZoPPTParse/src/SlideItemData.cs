namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element drawn from its own outline (SVG path), fill and line, the kind the Android
    /// drawer paints itself.
    /// </summary>
    public class SlideItemData : LOSlideItemData
    {
    }
}
