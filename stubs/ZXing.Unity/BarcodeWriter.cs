// Stand-in for ZXing.Net's Unity build (zxing.unity.dll): the barcode writer whose output is an array of
// Unity Color32 pixels, dark modules black and light ones white, the bottom row first as in a texture.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }

        private class Color32Renderer : IBarcodeRenderer<Color32[]>
        {
            public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
            {
                return Render(matrix, format, content, null);
            }

            public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
            {
                Color32 dark = new Color32(0, 0, 0, 255);
                Color32 light = new Color32(255, 255, 255, 255);
                Color32[] pixels = new Color32[matrix.Width * matrix.Height];
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        pixels[(matrix.Height - 1 - y) * matrix.Width + x] = matrix[x, y] ? dark : light;
                return pixels;
            }
        }
    }
}
