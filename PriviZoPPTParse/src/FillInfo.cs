using System.Drawing.Drawing2D;
using NSVGImporter.Data;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// How an element or a run of text is filled: a colour, a gradient, a picture (stretched or
    /// tiled) or a hatch pattern.
    /// </summary>
    public class FillInfo
    {
        public FillType type;
        public ColorInfo colorInfo = new ColorInfo();
        public GradientInfo gradientInfo = new GradientInfo();
        public string imagePath;
        public float bitmapTransparency;
        public RepeatType repeat;
        public float scaleX = 1f;
        public float scaleY = 1f;
        public float offsetX;
        public float offsetY;
        public Align align;
        public HatchStyle hatchStyle;
        public ColorInfo foreColorInfo = new ColorInfo();
        public ColorInfo backColorInfo = new ColorInfo();
    }
}
