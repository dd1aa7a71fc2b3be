/*
 * Writes formula images to PNG files with System.Drawing. GetImageFromBase64 decodes a base64
 * image returned by the web page, and CreateTextImage renders a line of text as a picture through
 * TextToBitmap. Both catch and log every exception, so a failed write leaves the caller with no
 * file and no error raised.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using ND3DPPTCommon;
using UnityEngine;
using Font = System.Drawing.Font;
using Color = System.Drawing.Color;
using Graphics = System.Drawing.Graphics;

namespace EltaTix
{
    public class MathTools
    {
        public static void GetImageFromBase64(string filePath, string imageBase64)
        {
            try
            {
                byte[] imageBytes = Convert.FromBase64String(imageBase64);
                using (var ms = new MemoryStream(imageBytes))
                {
                    // A Bitmap built from a stream depends on that stream staying open. Copying it
                    // into a second Bitmap first yields an image that can be saved after the
                    // stream is closed.
                    Bitmap bit = new Bitmap(ms);
                    Bitmap data = new Bitmap(bit);
                    ms.Close();
                    data.Save(filePath, ImageFormat.Png);
                    data.Dispose();
                    bit.Dispose();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("GetImageFromBase64:" + e.ToString());
            }
        }

        public static void CreateTextImage(string filePath, string text)
        {
            try
            {
                // Passing Rectangle.Empty makes TextToBitmap size the image to the text. The
                // background is white with zero alpha, which makes it transparent.
                Font d_font = new Font("宋体", 14);
                Bitmap result = TextToBitmap(text, d_font, Rectangle.Empty, Color.Black,
                    Color.FromArgb(0, Color.White));
                result.Save(filePath, ImageFormat.Png);
                result.Dispose();
            }
            catch (Exception e)
            {
                Debug.LogError("CreateTextImage:" + e.ToString());
            }
        }

        private static Bitmap TextToBitmap(string text, Font font, Rectangle rect, Color fontcolor, Color backColor)
        {
            Bitmap bitmap;
            Graphics graphics;

            StringFormat strFormat = new StringFormat(StringFormatFlags.NoClip);
            // For an empty rect, the text is measured on a 1x1 scratch bitmap. Each dimension is
            // then truncated and padded by one pixel, so 83.6 x 21.2 becomes 84 x 22.
            if (rect == Rectangle.Empty)
            {
                bitmap = new Bitmap(1, 1);
                graphics = Graphics.FromImage(bitmap);
                SizeF strSizeF = graphics.MeasureString(text, font, PointF.Empty, strFormat);
                int width = (int) strSizeF.Width + 1;
                int height = (int) strSizeF.Height + 1;
                rect = new Rectangle(0, 0, width, height);
                bitmap.Dispose();
                bitmap = new Bitmap(width, height);
            }
            else
                bitmap = new Bitmap(rect.Width, rect.Height);

            graphics = Graphics.FromImage(bitmap);
            // NoClip keeps glyphs that overhang the measured box from being cut off. The returned
            // bitmap belongs to the caller, which CreateTextImage disposes after saving.
            graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            graphics.FillRectangle(new SolidBrush(backColor), rect);
            graphics.DrawString(text, font, Brushes.Black, rect, strFormat);
            return bitmap;
        }
    }
}
