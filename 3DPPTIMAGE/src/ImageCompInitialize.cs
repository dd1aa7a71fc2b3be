using System.IO;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Settings of the image component, set by the image module: the item prefab's bundle, the
    /// plug-ins folder the photo frames sit in, and the folder GIF frames are cached in.
    /// </summary>
    public class ImageCompInitialize : Singleton<ImageCompInitialize>
    {
        public string abPath;

        public string framePath;

        public string imageTagName = "Image";

        public string CachePath { get; set; }

        public void Initialize(string abPath, string bPath)
        {
            this.abPath = abPath;
            framePath = Path.Combine(bPath, "PhotoFrame/photoframe.ab");
        }
    }
}
