using System;
using PriviZo.PPTParse;
using SkiaSharp;

namespace SylaTec.LO
{
    /// <summary>
    /// Draws a fill picture with SkiaSharp (Android has no System.Drawing): the back colour, and
    /// over it the hatch's lines in the fore colour.
    /// </summary>
    public class SKImageDrawer : IImageDrawer
    {
        // The hatch lines' spacing in pixels
        private const int HatchSpacing = 8;

        public HatchImageData ImageData { get; set; }

        public void Draw(Action<byte[]> callback)
        {
            if (ImageData == null || callback == null)
            {
                return;
            }
            int width = Math.Max(ImageData.width, 1);
            int height = Math.Max(ImageData.height, 1);
            using (SKBitmap bitmap = new SKBitmap(width, height))
            using (SKCanvas canvas = new SKCanvas(bitmap))
            using (SKPaint line = new SKPaint() { Style = SKPaintStyle.Stroke, StrokeWidth = 1f })
            {
                canvas.Clear(ImageData.backColor != null ? SKPaintFactory.ToSKColor(ImageData.backColor) : SKColors.Transparent);
                if (ImageData.foreColor != null)
                {
                    line.Color = SKPaintFactory.ToSKColor(ImageData.foreColor);
                    for (int i = 0; i < width + height; i += HatchSpacing)
                    {
                        canvas.DrawLine(i, 0, i - height, height, line);
                    }
                }
                using (SKImage image = SKImage.FromBitmap(bitmap))
                using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
                {
                    callback(data.ToArray());
                }
            }
        }
    }
}
