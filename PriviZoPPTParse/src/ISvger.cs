namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element whose outline is an SVG path.
    /// </summary>
    public interface ISvger
    {
        SvgInfo SvgInfo { get; set; }
    }
}
