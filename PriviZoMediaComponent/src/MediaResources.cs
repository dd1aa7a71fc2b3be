using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 媒体资源: the player prefabs of the media bundle, the style models of the style bundle (both
    /// set by MediaModule.Initialize) and the shared objects the players are shown on.
    /// </summary>
    public static class MediaResources
    {
        private static readonly Dictionary<string, AssetBundle> _bundles = new Dictionary<string, AssetBundle>();
        private static GameObject _uiFollow;
        private static Camera _mediaCamera;
        private static GameObject _fullScreenCanvas;

        /// <summary>
        /// The player: its view "MediaPlayer_UI" with the screen, the play button and the AVPro player.
        /// </summary>
        public static GameObject MEDIACONTROLUI
        {
            get { return LoadPrefab(EnvironmentConfig.ABBundlePath, "MediaPlayer", true); }
        }

        public static GameObject MEDIACONTROLPANELUI
        {
            get { return LoadPrefab(EnvironmentConfig.ABBundlePath, "MediaPlayerCtrlPanel_UI", true); }
        }

        /// <summary>
        /// The canvas the control panels sit on while they follow their players.
        /// </summary>
        public static GameObject UIFollow
        {
            get
            {
                if (_uiFollow == null)
                {
                    _uiFollow = new GameObject("MediaUIFollow", typeof(RectTransform));
                    _uiFollow.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
                }
                return _uiFollow;
            }
        }

        public static Camera MediaCamera
        {
            get
            {
                if (_mediaCamera == null)
                {
                    _mediaCamera = new GameObject("MediaCamera").AddComponent<Camera>();
                    _mediaCamera.clearFlags = CameraClearFlags.Depth;
                    _mediaCamera.depth = 0;
                }
                return _mediaCamera;
            }
        }

        /// <summary>
        /// The canvas a player is moved onto while it plays full screen, seen by the media camera.
        /// </summary>
        public static GameObject FullScreenCanvas
        {
            get
            {
                if (_fullScreenCanvas == null)
                {
                    _fullScreenCanvas = new GameObject("MediaFullScreenCanvas", typeof(RectTransform));
                    Canvas canvas = _fullScreenCanvas.AddComponent<Canvas>();
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = MediaCamera;
                }
                return _fullScreenCanvas;
            }
        }

        public static void SetFullScreenCanvasPlaneDistance(float distance)
        {
            FullScreenCanvas.GetComponent<Canvas>().planeDistance = distance;
        }

        /// <summary>
        /// The frame model of a style by its asset name; null when the style bundle lacks it.
        /// </summary>
        public static GameObject GetVideoStyleObj(string abName)
        {
            return LoadPrefab(EnvironmentConfig.ABStyleModelPath, abName, true);
        }

        private static GameObject LoadPrefab(string bundlePath, string assetName, bool reloadGone)
        {
            AssetBundle bundle;
            if (!_bundles.TryGetValue(bundlePath ?? string.Empty, out bundle))
            {
                bundle = string.IsNullOrEmpty(bundlePath) ? null : AssetBundle.LoadFromFile(bundlePath);
                if (bundle == null)
                {
                    Debug.LogError("## Unity Output ## cls:MediaResources func:LoadPrefab info: bundle not loaded " + bundlePath);
                    return null;
                }
                _bundles[bundlePath] = bundle;
            }
            GameObject prefab = bundle.LoadAsset<GameObject>(assetName);
            // Objects the engine destroyed (as its reset does) are read from the bundle again.
            if (prefab == null && reloadGone && bundle.Contains(assetName))
            {
                bundle.Unload(true);
                _bundles.Remove(bundlePath);
                return LoadPrefab(bundlePath, assetName, false);
            }
            return prefab;
        }
    }
}
