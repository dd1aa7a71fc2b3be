/*
 * Lazily looks up the UI camera and the main camera and caches them in static fields.
 */
using UnityEngine;

namespace SylaTec
{
    /// <summary>
    /// GalroRo插件的查找环境Camera管理类
    /// </summary>
    public class CameraManager
    {
        private static Camera _uiCamera;
        private static Camera _mainCamera;

        public static Camera UICamera
        {
            get
            {
                // Unity's null check is also true for a destroyed camera, so the search runs
                // again. If no object named UICamera exists, null is returned and the next access
                // searches again.
                if (_uiCamera == null)
                {
                    GameObject obj = GameObject.Find("UICamera");
                    if (obj != null)
                    {
                        _uiCamera = obj.GetComponent<Camera>();
                    }
                }
                return _uiCamera;
            }
        }

        public static Camera MainCamera
        {
            get
            {
                if (_mainCamera == null)
                {
                    _mainCamera = Camera.main;
                }
                return _mainCamera;
            }
        }
    }
}
