using PriviZo.PPTParse;
using SkiaSharp;

namespace SylaTec.LO
{
    /// <summary>
    /// Paints a shape's SVG outline, scaled from its view box to the element's box, with its fill
    /// and then its line.
    /// </summary>
    public class SKItemShapeDrawer : ISKItemDrawer
    {
        public LOSlideItemData ItemData { get; set; }

        // The image box relative to the element's box (grown for line caps) and where it starts.
        public MPointF SizeScale { get; set; } = MPointF.One;

        public MPointF Offset { get; set; }

        public SKPaintFactory SKPaintFactory { get; set; }

        public byte[] Draw()
        {
            ISvger svger = ItemData as ISvger;
            IGraphicInfo graphicInfo = ItemData as IGraphicInfo;
            if (svger?.SvgInfo == null || string.IsNullOrEmpty(svger.SvgInfo.svgPath) || SKPaintFactory == null)
            {
                return null;
            }
            float pathWidth = ItemData.rect.width * UnitConverter.ImageDpiRatio;
            float pathHeight = ItemData.rect.height * UnitConverter.ImageDpiRatio;
            int width = (int)System.Math.Ceiling(pathWidth * SizeScale.x);
            int height = (int)System.Math.Ceiling(pathHeight * SizeScale.y);
            // "N" ends a sub-path without a line in the importer's paths; Skia's parser knows no N.
            using (SKPath path = SKPath.ParseSvgPathData(svger.SvgInfo.svgPath.Replace("N", string.Empty)))
            using (SKBitmap bitmap = new SKBitmap(System.Math.Max(width, 1), System.Math.Max(height, 1)))
            using (SKCanvas canvas = new SKCanvas(bitmap))
            {
                if (path == null)
                {
                    return null;
                }
                canvas.Clear(SKColors.Transparent);
                MPointF viewbox = svger.SvgInfo.viewbox;
                canvas.Translate(-Offset.x * UnitConverter.ImageDpiRatio, -Offset.y * UnitConverter.ImageDpiRatio);
                canvas.Scale(viewbox.x > 0 ? pathWidth / viewbox.x : 1f, viewbox.y > 0 ? pathHeight / viewbox.y : 1f);
                using (SKPaint fill = SKPaintFactory.CreateFillPaint(graphicInfo?.FillInfo))
                {
                    if (fill != null)
                    {
                        canvas.DrawPath(path, fill);
                    }
                }
                LineInfo lineInfo = (ItemData as LOSlideShapeData)?.LineInfo ?? (ItemData as LOSlideTextData)?.LineInfo;
                using (SKPaint stroke = SKPaintFactory.CreateStrokePaint(lineInfo))
                {
                    if (stroke != null)
                    {
                        canvas.DrawPath(path, stroke);
                    }
                }
                using (SKImage image = SKImage.FromBitmap(bitmap))
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
