using System;
using System.Collections.Generic;
using GalroRo;
using PriviZo.PPTSceneModule;

namespace SylaTec
{
    /// <summary>
    /// The editors' side of the scene module: reads the scene list, loads a scene by its folder
    /// through PPTSceneManager and tells the views when a load starts, progresses and ends.
    /// </summary>
    public class PPTSceneController
    {
        private static PPTSceneController _instance;

        public static PPTSceneController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PPTSceneController();
                }
                return _instance;
            }
        }

        public event Action OnSceneInfoLoadComplete;
        public event Action<string> OnSceneLoadStart;
        public event Action<float> OnSceneLoading;
        public event Action<string, bool> OnSceneLoadCompleted;

        private string _configPath;
        private readonly List<ItemScene> _scenes = new List<ItemScene>();

        /// <summary>
        /// The scenes of the list, in its order.
        /// </summary>
        public List<ItemScene> Scenes => _scenes;

        public string ScenesPath { get; private set; }

        public bool IsSceneLoading { get; private set; }

        /// <summary>
        /// Reads the scene list of configPath (PPTSceneConfig.json) under scenesPath, calls
        /// created, then loads the default scene.
        /// </summary>
        public void Initialize(string configPath, string scenesPath, Action created)
        {
            _configPath = configPath;
            ScenesPath = scenesPath;
            PPTSceneManager.Instance.Initialize();
            _scenes.Clear();
            PPTSceneManager.Instance.LoadConfig(configPath, scenesPath, _scenes.Add);
            OnSceneInfoLoadComplete?.Invoke();
            created?.Invoke();
            LoadScene(GetDefaultSceneDataFolder());
        }

        /// <summary>
        /// Loads the scene of the folder; false when it is unknown or already shown.
        /// </summary>
        public bool LoadScene(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }
            IsSceneLoading = true;
            bool started = PPTSceneManager.Instance.LoadScene(folder,
                scene => OnSceneLoadStart?.Invoke(folder),
                (scene, isSuccess) =>
                {
                    IsSceneLoading = false;
                    if (isSuccess && !string.IsNullOrEmpty(_configPath))
                    {
                        PPTSceneManager.Instance.SaveConfig(_configPath);
                    }
                    OnSceneLoadCompleted?.Invoke(folder, isSuccess);
                },
                progress => OnSceneLoading?.Invoke(progress));
            if (!started)
            {
                IsSceneLoading = false;
            }
            return started;
        }

        /// <summary>
        /// Loads the scene a file names: by its resource (the scene data's guid), else by its
        /// scene id.
        /// </summary>
        public void LoadSceneFromArgs(LoadSceneEventArgs arg)
        {
            if (arg == null)
            {
                return;
            }
            ItemScene scene = string.IsNullOrEmpty(arg.ResID) ? null : PPTSceneManager.Instance.GetSceneByDataGuid(arg.ResID);
            if (scene == null && !string.IsNullOrEmpty(arg.SceneID))
            {
                scene = PPTSceneManager.Instance.GetSceneByID(arg.SceneID);
            }
            if (scene?.ItemSceneData != null)
            {
                LoadScene(scene.ItemSceneData.Folder);
            }
        }

        public string GetDefaultSceneDataGuid()
        {
            return PPTSceneManager.Instance.GetDefaulSceneDataGuid();
        }

        public string GetDefaultSceneID()
        {
            return PPTSceneManager.Instance.GetDefaultSceneId();
        }

        public string GetDefaultSceneDataFolder()
        {
            return PPTSceneManager.Instance.GetDefaultSceneDataFolder();
        }

        /// <summary>
        /// True when the default scene has been built as a 3D scene object.
        /// </summary>
        public bool DefaultSceneIs3D()
        {
            return PPTSceneManager.Instance.DefaultScene?.ItemSceneGObj != null;
        }

        /// <summary>
        /// The LoadType of a scene that is shown but not kept in the scene list.
        /// </summary>
        public string GetTemporaryFlag()
        {
            return SceneConstStr.TemporaryFlag;
        }

        public void Release()
        {
            IsSceneLoading = false;
            _scenes.Clear();
            PPTSceneManager.Instance.Release();
        }
    }
}
