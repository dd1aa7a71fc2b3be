using System.IO;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// Keeps video frames as raw pixel files under a folder of their own.
    /// </summary>
    public class FileUtil
    {
        /// <summary>
        /// Writes the frame to folder/guid/fileName, rows turned upright when the frame is upside
        /// down, and returns the file's path.
        /// </summary>
        public static string SaveTextureToFolder(Texture tex, string folder, string guid, string fileName, bool flipY)
        {
            string dir = Path.Combine(folder, guid);
            Directory.CreateDirectory(dir);
            Texture2D frame = tex as Texture2D;
            if (frame == null)
            {
                RenderTexture old = RenderTexture.active;
                RenderTexture.active = tex as RenderTexture;
                frame = new Texture2D(tex.width, tex.height, TextureFormat.RGBA32, false);
                frame.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
                RenderTexture.active = old;
            }
            byte[] pixels = frame.GetRawTextureData();
            byte[] bytes = new byte[pixels.Length];
            int rowBytes = pixels.Length / tex.height;
            for (int y = 0; y < tex.height; y++)
            {
                int row = flipY ? tex.height - 1 - y : y;
                System.Array.Copy(pixels, row * rowBytes, bytes, y * rowBytes, rowBytes);
            }
            string path = Path.Combine(dir, fileName);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// Reads a frame that SaveTextureToFolder wrote; its rows are upright already, whether or
        /// not the frame it came from was flipped.
        /// </summary>
        public static Texture2D LoadTexFromFolder(string path, int width, int height, bool flipY)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false);
            tex.LoadRawTextureData(File.ReadAllBytes(path));
            tex.Apply();
            return tex;
        }
    }
}
