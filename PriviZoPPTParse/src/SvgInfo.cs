namespace PriviZo.PPTParse
{
    /// <summary>
    /// An SVG path and the size of the box it is drawn in.
    /// </summary>
    public class SvgInfo
    {
        public string svgPath;
        public MPointF viewbox;
    }
}
