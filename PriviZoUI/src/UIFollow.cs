using SylaTec;
using UnityEngine;

namespace PriviZo.UI
{
    /// <summary>
    /// The rectangle UI that follows scene objects is laid out in (the main canvas), with the UI
    /// camera that projects it; made on the canvas at first use.
    /// </summary>
    public class UIFollow : MonoBehaviour
    {
        private static UIFollow instance;

        public static UIFollow Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject canvas = GameObject.FindGameObjectWithTag("MainCanvas");
                    if (canvas != null)
                    {
                        instance = canvas.GetOrAddComponent<UIFollow>();
                    }
                }
                return instance;
            }
        }

        public RectTransform rect
        {
            get { return transform as RectTransform; }
        }

        public Camera uiCamera
        {
            get { return CameraManager.UICamera; }
        }
    }
}
