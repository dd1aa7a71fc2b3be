using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PriviZo.PPTParse;

namespace SylaTec.LO
{
    /// <summary>
    /// Draws a fill picture with System.Drawing: the whole picture filled with the brush of its
    /// data.
    /// </summary>
    public class ImageDrawer : IImageDrawer
    {
        public BrushFactory BrushFactory { get; set; }

        public HatchImageData ImageData { get; set; }

        public void Draw(Action<byte[]> callback)
        {
            if (ImageData == null || BrushFactory == null || callback == null)
            {
                return;
            }
            using (Bitmap bitmap = new Bitmap(Math.Max(ImageData.width, 1), Math.Max(ImageData.height, 1)))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (Brush brush = BrushFactory.CreateBrush(ImageData))
                {
                    graphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    callback(stream.ToArray());
                }
            }
        }
    }
}
