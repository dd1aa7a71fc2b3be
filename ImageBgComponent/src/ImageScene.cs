using System;
using PriviZo.PPTPage;
using UnityEngine;

namespace ImageBgComponent
{
    /// <summary>
    /// The flat picture background shown instead of a 3D scene: one object, hidden until a page
    /// shows it.
    /// </summary>
    public class ImageScene
    {
        private static ImageScene _instance;

        public static ImageScene Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ImageScene();
                }
                return _instance;
            }
        }

        public GameObject GObject { get; private set; }

        public void Initialize(IntPtr hwnd)
        {
            if (GObject == null)
            {
                GObject = new GameObject("ImageScene");
                GObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the picture behind the page, so the page shows over the 3D scene.
        /// </summary>
        public void HidePageBackdropImage(PageInstance page)
        {
            if (page != null && GObject != null)
            {
                GObject.SetActive(false);
            }
        }

        public void Release()
        {
            if (GObject != null)
            {
                UnityEngine.Object.Destroy(GObject);
                GObject = null;
            }
        }
    }
}
