// Stand-in for Unity's engine (UnityEngine.dll): a texture held as CPU pixels; images are decoded and encoded through System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        internal static Color32 To32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        static byte ToByte(float f)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f);
        }

        static Color ToColor(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return ToColor(pixels[y * width + x]);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
                pixels[y * width + x] = To32(color);
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, width, height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = ToColor(pixels[(y + j) * width + x + i]);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < pixels.Length && i < colors.Length; i++)
                pixels[i] = To32(colors[i]);
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        public void Compress(bool highQuality)
        {
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        // Copies from RenderTexture.active (what was last cleared or blitted into it) at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            if (src == null)
                return;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j, dx = destX + i, dy = destY + j;
                    if (sx < src.width && sy < src.height && dx < width && dy < height)
                        pixels[dy * width + dx] = src.pixels[sy * src.width + sx];
                }
        }

        int BytesPerPixel { get { return format == TextureFormat.RGB24 ? 3 : 4; } }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel;
            for (int i = 0; i < pixels.Length && (i + 1) * bpp <= data.Length; i++)
            {
                int o = i * bpp;
                if (format == TextureFormat.BGRA32)
                    pixels[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]);
                else
                    pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], bpp == 4 ? data[o + 3] : (byte)255);
            }
        }

        public void LoadRawTextureData(IntPtr data, int size)
        {
            var bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, size);
            LoadRawTextureData(bytes);
        }

        public byte[] GetRawTextureData()
        {
            int bpp = BytesPerPixel;
            var data = new byte[pixels.Length * bpp];
            for (int i = 0; i < pixels.Length; i++)
            {
                var c = pixels[i];
                int o = i * bpp;
                if (format == TextureFormat.BGRA32)
                {
                    data[o] = c.b; data[o + 1] = c.g; data[o + 2] = c.r; data[o + 3] = c.a;
                    continue;
                }
                data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b;
                if (bpp == 4)
                    data[o + 3] = c.a;
            }
            return data;
        }

        // Decodes PNG/JPG/BMP/GIF data, resizing the texture to the image; false for data that is no image.
        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var bmp = new Bitmap(new MemoryStream(data)))
                {
                    Allocate(bmp.Width, bmp.Height);
                    for (int y = 0; y < height; y++)
                        for (int x = 0; x < width; x++)
                        {
                            var c = bmp.GetPixel(x, height - 1 - y);
                            pixels[y * width + x] = new Color32(c.R, c.G, c.B, c.A);
                        }
                }
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (var bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height)))
            using (var ms = new MemoryStream())
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var c = pixels[y * width + x];
                        bmp.SetPixel(x, height - 1 - y, System.Drawing.Color.FromArgb(255, c.r, c.g, c.b));
                    }
                var codec = Array.Find(ImageCodecInfo.GetImageEncoders(), e => e.FormatID == ImageFormat.Jpeg.Guid);
                var ps = new EncoderParameters(1);
                ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                bmp.Save(ms, codec, ps);
                return ms.ToArray();
            }
        }
    }
}
