using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PriviZo.PPTParse;
using UnityEngine;
using Graphics = System.Drawing.Graphics;

namespace SylaTec.LO
{
    /// <summary>
    /// Turns the slide pictures the editor cannot show (metafiles) into PNG files of the
    /// element's size, beside the original.
    /// </summary>
    public static class ImageEditHandler
    {
        /// <summary>
        /// The image drawn into a new bitmap of the size.
        /// </summary>
        public static Bitmap DrawToBitmap(System.Drawing.Image image, int width, int height)
        {
            Bitmap bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
            }
            return bitmap;
        }

        public static void ConvertImageFormat(LOSlideImageData imageData, float width, float height, Action callback)
        {
            imageData.imagePath = ConvertImage(imageData.imagePath, width, height);
            callback?.Invoke();
        }

        public static void ConvertImageFormat(LOSlideOLEObjData oleData, float width, float height, Action callback)
        {
            oleData.ThumbImagePath = ConvertImage(oleData.ThumbImagePath, width, height);
            callback?.Invoke();
        }

        /// <summary>
        /// The path of a PNG of the metafile at path, or path itself when it is not a metafile or
        /// cannot be read.
        /// </summary>
        private static string ConvertImage(string path, float width, float height)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return path;
            }
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                {
                    if (!(image is Metafile))
                    {
                        return path;
                    }
                    string pngPath = Path.ChangeExtension(path, ".png");
                    using (Bitmap bitmap = DrawToBitmap(image, Mathf.CeilToInt(width), Mathf.CeilToInt(height)))
                    {
                        bitmap.Save(pngPath, ImageFormat.Png);
                    }
                    return pngPath;
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("ImageEditHandler: cannot convert {0}: {1}", path, e.Message);
                return path;
            }
        }
    }
}
