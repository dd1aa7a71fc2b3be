/*
 * Wraps one scene entry for a selectable list, resolving its display name and preview file paths
 * and tracking preview download progress. The entry comes in two layouts told apart by Version.
 * Versioned data looks up names by current language in NameDict and preview values in PreviewDict,
 * with lists stored as comma- or semicolon-separated strings. Unversioned data uses the plain
 * Name, Cover, Preview, Icons and Effects members. Relative values are combined with the scene
 * folder under the controller's ScenesPath. Progress is tracked per sub-item id and averaged, with
 * -1 meaning nothing to show.
 */
using MultiLanguage;
using PriviZo.PPTSceneModule;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SylaTec
{
    public class ScenePreviewData : SelectedLoopData
    {
        private ItemSceneData _data;

        public ItemSceneData Data
        {
            get => _data;
            set => _data = value;
        }

        /// <summary>
        /// Empty when there is no data or no folder, so combined paths then reduce to the bare
        /// relative values.
        /// </summary>
        public string FolderFullPath => _data?.Folder == null ? string.Empty : Path.Combine(PPTSceneController.Instance.ScenesPath, _data.Folder);

        public string GetSceneName()
        {
            string sceneName = string.Empty;
            if (_data != null)
            {
                if (_data.Version != null)
                {
                    string curLanguageType = MultiLanguageManager.Instance.CurrentLanguageType;
                    // A language missing from NameDict leaves the name empty; versioned data never
                    // falls back to Name.
                    if (_data?.NameDict != null && _data.NameDict.ContainsKey(curLanguageType))
                    {
                        sceneName = _data.NameDict[curLanguageType];
                    }
                }
                else
                {
                    sceneName = _data.Name;
                }
            }
            if (IsTemporary())
            {
                // The suffix is added even to an empty name.
                sceneName += "(Temp)";
            }
            return sceneName;
        }
        /**
         * 获取
         */
        public List<string> GetTags()
        {
            return _data?.Tags;
        }

        /// <summary>
        /// 封面源路径
        /// </summary>
        public string CoverFullPath => GetPreviewPath("Cover");
        /// <summary>
        /// 封面源地址
        /// </summary>
        public string Cover => GetPreviewValue("Cover");

        /// <summary>
        /// 大图源路径
        /// </summary>
        public string PreviewFullPath => GetPreviewPath("Preview");
        /// <summary>
        /// 大图源地址
        /// </summary>
        public string Preview => GetPreviewValue("Preview");

        /// <summary>
        /// 场景预览文件集
        /// </summary>
        public List<string> IconFullPaths => GetPreviewFullPaths("Icons");
        /// <summary>
        /// 场景预览文件集
        /// </summary>
        public List<string> Icons => GetPreviewValues("Icons");

        /// <summary>
        /// 场景预览文件集
        /// </summary>
        public List<string> EffectFullPaths => GetPreviewFullPaths("Effects");
        /// <summary>
        /// 场景预览文件集
        /// </summary>
        public List<string> Effects => GetPreviewValues("Effects");


        private List<string> GetPreviewFullPaths(string key)
        {
            List<string> result = new List<string>();
            var previewValues = GetPreviewValues(key);
            // previewValues is null when _data is null, or for unversioned data with a key other
            // than Icons or Effects. The result is then an empty list.
            foreach (var value in previewValues ?? new List<string>())
            {
                // Each value is trimmed, so "a.png; b.png" yields two paths with no leading space.
                result.Add(Path.Combine(FolderFullPath, value.Trim()));
            }
            return result;
        }

        private List<string> GetPreviewValues(string key)
        {
            List<string> result = null;
            if (_data != null)
            {
                if (_data.Version != null)
                {
                    // A missing key gives an empty string, which splits into a single empty entry
                    // rather than an empty list.
                    result = GetPreviewValue(key).Split(',', ';').ToList();
                }
                else
                {
                    // Unversioned data knows only Icons and Effects here; any other key returns
                    // null.
                    if (key == "Icons")
                    {
                        result = _data.Icons;
                    }
                    else if (key == "Effects")
                    {
                        result = _data.Effects;
                    }
                }
            }
            return result;
        }
        private string GetPreviewPath(string key)
        {
            string relPath = GetPreviewValue(key);
            // An empty value returns an empty path instead of the bare folder.
            if (!string.IsNullOrEmpty(relPath))
            {
                return Path.Combine(FolderFullPath, relPath);
            }
            return string.Empty;
        }

        private string GetPreviewValue(string key)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(key) && _data != null)
            {
                if (_data.Version != null)
                {
                    // Versioned data accepts any key in PreviewDict. Unversioned data accepts only
                    // Cover and Preview; other keys give an empty string.
                    if (_data.PreviewDict.ContainsKey(key))
                    {
                        result = _data.PreviewDict[key];
                    }
                }
                else
                {
                    if (key == "Cover")
                    {
                        result = _data.Cover;
                    }
                    else if (key == "Preview")
                    {
                        result = _data.Preview;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 是否是临时场景
        /// </summary>
        /// <returns></returns>
        public bool IsTemporary()
        {
            // With no data the flag is compared against null.
            return PPTSceneController.Instance.GetTemporaryFlag().Equals(_data?.LoadType);
        }


        /// <summary>
        /// 是否正在下载预览资源，展示进度条状态
        /// </summary>
        public bool IsDownloading
        {
            get => _isDownloading;
            set
            {
                // Only setting false clears the per-item progress; SetDownloading raises the flag
                // without touching it.
                _isDownloading = value;
                if (!_isDownloading)
                {
                    _downloadPreviewProgress.Clear();
                }
            }
        }

        public int TimeRank = int.MaxValue;

        public int HotRank;

        public bool Local;

        /// <summary>
        /// 默认场景
        /// </summary>
        public bool Default;


        private bool _isDownloading;

        public void SetDownloading()
        {
            _isDownloading = true;
        }

        /// <summary>
        /// 设置下载进度，传入的子项ID，如果子项更新进度通过子项ID刷新进度，如果是新子项则新建一个记录
        /// </summary>
        public void SetProgress(string id, float progress)
        {
            // The first report turns downloading on through the property; entries from earlier
            // reports stay until IsDownloading is set false.
            if (!IsDownloading)
            {
                IsDownloading = true;
            }
            // A known id overwrites its value, and a new id adds an entry to the average.
            _downloadPreviewProgress[id] = progress;
        }
        /// <summary>
        /// -1时不显示进度
        /// </summary>
        /// <returns></returns>
        public float GetProgress()
        {
            float curProgress;
            if (!_isDownloading)
            {//未下载
                curProgress = -1;
            }
            else
            {
                float totalProgress = 0;
                foreach (float progressValue in _downloadPreviewProgress.Values)
                {
                    totalProgress += progressValue;
                }
                // Plain mean over sub-items, so 1.0 and 0.5 give 0.75. Downloading with no entries
                // yet, as after SetDownloading, gives 0.
                curProgress = _downloadPreviewProgress.Count == 0 ? 0 : totalProgress / _downloadPreviewProgress.Count;
            }

            return curProgress;
        }

        private readonly Dictionary<string, float> _downloadPreviewProgress = new Dictionary<string, float>();
    }
}
