using System;
using System.Collections.Generic;
using PriviZo.PPTSceneModule;

namespace SylaTec
{
    // The theme is the scene shown: once a scene has loaded, its transition types (Effects of its
    // SceneInfo.json) are handed to the listeners.
    public class ThemeManager
    {
        private static ThemeManager _instance;

        public static ThemeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ThemeManager();
                }
                return _instance;
            }
        }

        public event Action<List<string>> OnThemeTransitionChanged;

        public void Init(string configFolder)
        {
            PPTSceneController.Instance.OnSceneLoadCompleted -= OnSceneLoadCompleted;
            PPTSceneController.Instance.OnSceneLoadCompleted += OnSceneLoadCompleted;
        }

        public void Release()
        {
            PPTSceneController.Instance.OnSceneLoadCompleted -= OnSceneLoadCompleted;
        }

        private void OnSceneLoadCompleted(string folder, bool isSuccess)
        {
            ItemScene scene = isSuccess ? PPTSceneManager.Instance.GetSceneByDataFolder(folder) : null;
            if (scene?.ItemSceneData != null)
            {
                OnThemeTransitionChanged?.Invoke(scene.ItemSceneData.Effects ?? new List<string>());
            }
        }
    }
}
