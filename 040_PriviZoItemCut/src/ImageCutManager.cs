using UnityEngine;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// Keeps the crop sessions and the crop's limits.
    /// </summary>
    public class ImageCutManager
    {
        private static ImageCutManager _instance;

        public static ImageCutManager Instance
        {
            get { return _instance ?? (_instance = new ImageCutManager()); }
        }

        /// <summary>
        /// The smallest on-screen size, in pixels, a crop mask may be dragged to.
        /// </summary>
        public Vector2 CutLimitImageSize { get; set; } = new Vector2(30, 30);

        public void Release()
        {
            _instance = null;
        }
    }
}
