using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using GalroRo;
using GarreLor;
using UnityEngine;

namespace SylaTec
{
    /// <summary>
    /// The scene choosers' data: one ScenePreviewData a scene of PPTSceneController's list, their
    /// tags (SceneTagConfig.json of the config folder), and their pictures, read from disk once and
    /// cached.
    /// </summary>
    public class ScenePreviewDataManager
    {
        public enum PreviewDataSortType
        {
            Default,
            Local,
            Background,
            BackGround = Background,
        }

        private static ScenePreviewDataManager _instance;

        public static ScenePreviewDataManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScenePreviewDataManager();
                }
                return _instance;
            }
        }

        public event Action OnLoadOnlineSceneCompeleted;
        public event Action<ScenePreviewData> OnScenePreviewDownloadCompleted;
        public event Action<string> OnSceneCoverDownloadCompleted;
        public event Action OnSceneAssetDownloadCompleted;

        private readonly List<ScenePreviewData> _dataList = new List<ScenePreviewData>();
        private readonly Dictionary<string, Texture2D> _textureCache = new Dictionary<string, Texture2D>();
        private readonly SceneTagConfig _tagConfig = new SceneTagConfig();
        private string _configFolder;

        public List<ScenePreviewData> DataList => _dataList;

        public ScenePreviewData DefaultScene => _dataList.Find(data => data.Default);

        /// <summary>
        /// The scene load's progress, which the scene chooser keeps while it is closed.
        /// </summary>
        public float LoadingProgress { get; set; }

        public void Init(string configFolder)
        {
            _configFolder = configFolder;
            _tagConfig.ParseConfig(Path.Combine(configFolder, "SceneTagConfig.json"));
            RefreshDataList();
        }

        public void Release()
        {
            _dataList.Clear();
            ClearTextureCache();
        }

        public Dictionary<SceneTagConfig.TagInfo, List<SceneTagConfig.TagInfo>> GetTagDict(string language)
        {
            return _tagConfig.GetTagDict(language) ?? new Dictionary<SceneTagConfig.TagInfo, List<SceneTagConfig.TagInfo>>();
        }

        /// <summary>
        /// Builds the list again from the scenes PPTSceneController has read; the shown scene is
        /// the default. A scene of the program's own folders is in the resource cache under its
        /// Guid (its SceneInfo.json), as a downloaded one is, so the choosers can apply it.
        /// </summary>
        private void RefreshDataList()
        {
            _dataList.Clear();
            string defaultGuid = PPTSceneController.Instance.GetDefaultSceneDataGuid();
            List<BasicModel> uncached = new List<BasicModel>();
            for (int i = 0; i < PPTSceneController.Instance.Scenes.Count; i++)
            {
                ItemScene scene = PPTSceneController.Instance.Scenes[i];
                string sceneInfo = Path.Combine(Path.Combine(PPTSceneController.Instance.ScenesPath, scene.ItemSceneData.Folder), SceneConstStr.SceneInfoFileName);
                if (!string.IsNullOrEmpty(scene.ItemSceneData.Guid) && File.Exists(sceneInfo) && string.IsNullOrEmpty(ResFactory.Instance.GetFilePathByResourceId(scene.ItemSceneData.Guid)))
                {
                    uncached.Add(new BasicModel(sceneInfo, LODValue.LOD0, ResStyle.NONE, FileCategory.NONE) { ResourceId = scene.ItemSceneData.Guid });
                }
                ScenePreviewData data = new ScenePreviewData();
                data.Data = scene.ItemSceneData;
                data.Local = true;
                data.TimeRank = i;
                data.Default = scene.ItemSceneData.Guid == defaultGuid;
                _dataList.Add(data);
            }
            if (uncached.Count > 0)
            {
                ResFactory.Instance.SaveLocalResAndInfoToCache(uncached, (infos, error) =>
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        LogHelper.LogError(error);
                    }
                });
            }
        }

        /// <summary>
        /// Scenes are read from the scene folders only, so the list is built from them and shown.
        /// </summary>
        public void RequestOnlineRes()
        {
            RefreshDataList();
            OnLoadOnlineSceneCompeleted?.Invoke();
        }

        public void OnSceneInfoLoadCompleteEvent()
        {
            RefreshDataList();
        }

        public void OnSceneLoadStartEvent(string folder)
        {
            LoadingProgress = 0;
        }

        public void OnSceneLoadCompletedEvent(string folder, bool isSuccess)
        {
            LoadingProgress = 0;
            if (isSuccess)
            {
                _dataList.ForEach(data => data.Default = data.Data != null && data.Data.Folder == folder);
            }
        }

        public bool LoadScene(ScenePreviewData data)
        {
            return data?.Data != null && PPTSceneController.Instance.LoadScene(data.Data.Folder);
        }

        /// <summary>
        /// A scene's pictures are in its folder; when they are there, the chooser is told at once.
        /// </summary>
        public void DownloadPreview(ScenePreviewData data)
        {
            if (data == null)
            {
                return;
            }
            if (File.Exists(data.CoverFullPath))
            {
                OnSceneCoverDownloadCompleted?.Invoke(data.CoverFullPath);
            }
            if (File.Exists(data.PreviewFullPath))
            {
                OnScenePreviewDownloadCompleted?.Invoke(data);
            }
        }

        /// <summary>
        /// Every listed scene is read from its own folder, so there is nothing to download: false
        /// (no download started).
        /// </summary>
        public bool DownloadAssetBundle(ScenePreviewData data)
        {
            return false;
        }

        /// <summary>
        /// -1 when no scene is downloading.
        /// </summary>
        public float GetCurDownloadAssetProgress()
        {
            ScenePreviewData downloading = _dataList.Find(data => data.IsDownloading);
            return downloading == null ? -1 : downloading.GetProgress();
        }

        public List<ScenePreviewData> SortPreviewDatas(List<ScenePreviewData> dataList, PreviewDataSortType sortType)
        {
            switch (sortType)
            {
                case PreviewDataSortType.Local:
                    return dataList.OrderByDescending(data => data.Local).ThenBy(data => data.TimeRank).ToList();
                case PreviewDataSortType.Background:
                    return dataList.OrderByDescending(data => data.Default).ThenBy(data => data.TimeRank).ToList();
                default:
                    return dataList.OrderBy(data => data.TimeRank).ToList();
            }
        }

        /// <summary>
        /// The picture at path, read once and kept; null when there is none.
        /// </summary>
        public void AsycGetTexture(string path, Action<Texture2D> callback)
        {
            Texture2D texture = null;
            if (!string.IsNullOrEmpty(path) && !_textureCache.TryGetValue(path, out texture) && File.Exists(path))
            {
                texture = new Texture2D(2, 2);
                if (!texture.LoadImage(File.ReadAllBytes(path)))
                {
                    texture = null;
                }
                _textureCache[path] = texture;
            }
            callback?.Invoke(texture);
        }

        /// <summary>
        /// The thumbnail of the current file's first page on the track; null when no page uses it.
        /// </summary>
        public void AnsyGetTrackSnapshot(int trackIndex, Action<Texture> callback)
        {
            Texture texture = null;
            FileInstance file = FileManager.Instance.CurrentFile;
            if (file != null)
            {
                for (int i = 0; i < file.PageCount; i++)
                {
                    PageInstance page = FileManager.Instance.GetPage(file, i);
                    if (page != null && page.TrackIndex == trackIndex)
                    {
                        texture = PageTextureManager.Instance.GetPageTexture(page);
                        break;
                    }
                }
            }
            callback?.Invoke(texture);
        }

        public void ClearTextureCache()
        {
            foreach (Texture2D texture in _textureCache.Values)
            {
                if (texture != null)
                {
                    UnityEngine.Object.Destroy(texture);
                }
            }
            _textureCache.Clear();
        }
    }
}
