using System.Drawing;
using System.Drawing.Drawing2D;
using PriviZo.PPTParse;

namespace SylaTec.LO
{
    /// <summary>
    /// The System.Drawing brush of a fill picture: its hatch pattern in its two colours (a
    /// missing colour is transparent).
    /// </summary>
    public class BrushFactory
    {
        public Brush CreateBrush(HatchImageData imageData)
        {
            return new HatchBrush(imageData.style, ToColor(imageData.foreColor), ToColor(imageData.backColor));
        }

        private static System.Drawing.Color ToColor(ColorInfo colorInfo)
        {
            return colorInfo == null ? System.Drawing.Color.Transparent : colorInfo.RealColor;
        }
    }
}
