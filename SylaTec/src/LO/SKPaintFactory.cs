using NSVGImporter.Data;
using PriviZo.PPTParse;
using SkiaSharp;

namespace SylaTec.LO
{
    /// <summary>
    /// The SkiaSharp paints of an element's fill and line; null where there is nothing to paint.
    /// </summary>
    public class SKPaintFactory
    {
        public SKPaint CreateFillPaint(FillInfo fillInfo)
        {
            if (fillInfo == null || fillInfo.type == FillType.No || fillInfo.colorInfo == null)
            {
                return null;
            }
            return new SKPaint() { Style = SKPaintStyle.Fill, IsAntialias = true, Color = ToSKColor(fillInfo.colorInfo) };
        }

        public SKPaint CreateStrokePaint(LineInfo lineInfo)
        {
            if (lineInfo == null || lineInfo.type != LineInfo.LineType.Single || lineInfo.colorInfo == null)
            {
                return null;
            }
            return new SKPaint() { Style = SKPaintStyle.Stroke, IsAntialias = true, StrokeWidth = lineInfo.width, Color = ToSKColor(lineInfo.colorInfo) };
        }

        public static SKColor ToSKColor(ColorInfo colorInfo)
        {
            System.Drawing.Color color = colorInfo.RealColor;
            return new SKColor(color.R, color.G, color.B, color.A);
        }
    }
}
