using System;
using System.IO;
using System.Linq;

namespace EltaTix
{
    /// <summary>
    /// The file kinds the editor inserts or opens: their extensions and the file picker's filters
    /// (Win32 format: text, NUL, patterns, NUL).
    /// </summary>
    public class FileExtendHelper
    {
        private static FileExtendHelper _instance;

        public static FileExtendHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileExtendHelper();
                }
                return _instance;
            }
        }

        private static readonly string[] ImageExtensions = { ".jpg", ".png", ".gif", ".bmp", ".jpeg" };
        private static readonly string[] AudioExtensions = { ".mp3", ".wav", ".wma", ".ape", ".m4a", ".ogg" };
        private static readonly string[] VideoExtensions = { ".mp4", ".ogv", ".ogg", ".flv", ".mpeg", ".rmvb", ".rm", ".avi", ".mov", ".asf", ".wmv", ".3gp" };
        private static readonly string[] ModelExtensions = { ".fbx", ".obj", ".stl", ".dae", ".3ds", ".gltf", ".glb" };
        private static readonly string[] PPTFileExtensions = { ".3dpx", ".pptx" };

        public string GetImageFilter()
        {
            return MultiLanguageDef.COMMON_IMAGE_FILE_FILTER;
        }

        public string GetAudioFilter()
        {
            return MultiLanguageDef.COMMON_AUDIO_FILE_FILTER;
        }

        public string GetVideoFilter()
        {
            return MultiLanguageDef.COMMON_Video_FILE_FILTER;
        }

        public string GetModelFilter()
        {
            return GetFilter("3D Model", ModelExtensions);
        }

        public string GetPPTFileFilter()
        {
            return GetFilter("YanYi File", PPTFileExtensions);
        }

        public bool IsImageFile(string path)
        {
            return HasExtension(path, ImageExtensions);
        }

        public bool IsAudioFile(string path)
        {
            return HasExtension(path, AudioExtensions);
        }

        public bool IsVideoFile(string path)
        {
            return HasExtension(path, VideoExtensions);
        }

        public bool IsModelFile(string path)
        {
            return HasExtension(path, ModelExtensions);
        }

        private static string GetFilter(string name, string[] extensions)
        {
            string patterns = string.Join(";", extensions.Select(ext => "*" + ext));
            return string.Format("{0}({1})\0{1}\0", name, patterns);
        }

        private static bool HasExtension(string path, string[] extensions)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            string ext = Path.GetExtension(path);
            return extensions.Any(e => string.Equals(e, ext, StringComparison.OrdinalIgnoreCase));
        }
    }
}
