using System.Drawing.Drawing2D;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// A hatch pattern to draw as a picture: its style, colours and size in pixels.
    /// </summary>
    public class HatchImageData
    {
        public HatchStyle style;
        public ColorInfo foreColor;
        public ColorInfo backColor;
        public int width;
        public int height;
    }
}
