using System;
using System.IO;
using System.Linq;

namespace SVGImporter
{
    /// <summary>
    /// Reads the shape SVG and configuration texts that ship under Resources/ beside the program, by bare name.
    /// </summary>
    public static class SVGAssetLoader
    {
        /// <summary>
        /// The text of the first file under Resources/ whose name without extension is name; empty when there is none.
        /// </summary>
        public static string LoadText(string name)
        {
            string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
            if (string.IsNullOrEmpty(name) || !Directory.Exists(root))
            {
                return string.Empty;
            }
            string file = Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            return file == null ? string.Empty : File.ReadAllText(file);
        }
    }
}
