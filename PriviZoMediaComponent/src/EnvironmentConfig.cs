using System;
using System.IO;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// Where the media component finds its bundles (set by MediaModule.Initialize) and keeps its
    /// temporary files.
    /// </summary>
    public class EnvironmentConfig
    {
        public static string ABBundlePath;
        public static string ABStyleModelPath;

        /// <summary> 临时存储文件的路径, created on first use </summary>
        public static string TempDirectoryPath
        {
            get
            {
                string path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName), "Temp");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
