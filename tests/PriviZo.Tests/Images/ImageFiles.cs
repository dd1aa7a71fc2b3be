using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace PriviZo.Tests.Images
{
    // Image files the tests write themselves.
    internal static class ImageFiles
    {
        internal static string NewDir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "privizo-image-" + System.Diagnostics.Process.GetCurrentProcess().Id, name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Top half in top, bottom half in bottom.
        internal static string Write(string path, int width, int height, System.Drawing.Color top, System.Drawing.Color bottom, ImageFormat format)
        {
            using (var bmp = new Bitmap(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bmp.SetPixel(x, y, y < height / 2 ? top : bottom);
                bmp.Save(path, format);
            }
            return path;
        }

        // A looping GIF of one full frame per colour, each shown delayCs hundredths of a second. The
        // LZW data restarts its table every two pixels, so every code is three bits wide.
        internal static string WriteGif(string path, int width, int height, System.Drawing.Color[] frames, int delayCs)
        {
            var gif = new List<byte>(Encoding.ASCII.GetBytes("GIF89a"));
            gif.AddRange(new byte[] { (byte)width, (byte)(width >> 8), (byte)height, (byte)(height >> 8), 0xF1, 0, 0 });
            for (int i = 0; i < 4; i++)
            {
                var c = i < frames.Length ? frames[i] : System.Drawing.Color.White;
                gif.AddRange(new[] { c.R, c.G, c.B });
            }
            gif.AddRange(new byte[] { 0x21, 0xFF, 0x0B });
            gif.AddRange(Encoding.ASCII.GetBytes("NETSCAPE2.0"));
            gif.AddRange(new byte[] { 3, 1, 0, 0, 0 });
            for (int f = 0; f < frames.Length; f++)
            {
                gif.AddRange(new byte[] { 0x21, 0xF9, 4, 0x04, (byte)delayCs, (byte)(delayCs >> 8), 0, 0 });
                gif.AddRange(new byte[] { 0x2C, 0, 0, 0, 0, (byte)width, (byte)(width >> 8), (byte)height, (byte)(height >> 8), 0, 2 });
                var codes = new List<int>();
                for (int p = 0; p < width * height; p++)
                {
                    if (p % 2 == 0)
                        codes.Add(4);
                    codes.Add(f);
                }
                codes.Add(5);
                var data = new List<byte>();
                int bits = 0, count = 0;
                foreach (int code in codes)
                {
                    bits |= code << count;
                    for (count += 3; count >= 8; count -= 8, bits >>= 8)
                        data.Add((byte)bits);
                }
                if (count > 0)
                    data.Add((byte)bits);
                for (int i = 0; i < data.Count; i += 255)
                {
                    int n = System.Math.Min(255, data.Count - i);
                    gif.Add((byte)n);
                    gif.AddRange(data.GetRange(i, n));
                }
                gif.Add(0);
            }
            gif.Add(0x3B);
            File.WriteAllBytes(path, gif.ToArray());
            return path;
        }
    }
}
