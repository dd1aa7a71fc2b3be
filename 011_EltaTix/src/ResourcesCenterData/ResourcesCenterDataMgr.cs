using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using EltaTix.ResourcesCenterData.DataModel;
using GarreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PriviZo.Network.ContentManager;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace EltaTix.ResourcesCenterData
{
    /// <summary>
    /// 资源中心数据：queries the resource server (NdrHost of ResFactory/ResManagerConfig.json) for
    /// tags, pages of resources, search words and counts, as JSON on a worker thread with the answer
    /// handed back on the main thread. Without a host or on a failed request the answer is empty
    /// (a page answer has StatusCode -1). Files come from the download manager or the ResFactory
    /// cache. Routes under the host:
    ///   v0.1/{category}/tags?parent=   v0.1/tags/{tag}/total   v0.1/{category}/resources?tag=&amp;page=&amp;size=&amp;words=
    ///   v0.1/resources/{id}/statistics   v0.1/resources/{id}/download   v0.1/search/words?words=&amp;limit=
    /// </summary>
    public class ResourcesCenterDataMgr
    {
        private static ResourcesCenterDataMgr _instance = null;

        public static ResourcesCenterDataMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ResourcesCenterDataMgr();
                }
                return _instance;
            }
        }

        private const int PageSize = 20;

        // 与 ItemModel 能导入的模型格式一致
        private static readonly HashSet<string> SupportedThreeDFormats = new HashSet<string> { "ab", "assetbundle", "dae", "obj", "fbx", "3ds", "3mf" };

        private string _host;
        private int _searchCode;

        public ResourceResultEntity CurrentResourceResultEntity { get; private set; }

        private string Host
        {
            get
            {
                if (_host == null)
                {
                    _host = string.Empty;
                    try
                    {
                        string file = Path.Combine(Application.streamingAssetsPath, "ResFactory/ResManagerConfig.json");
                        if (File.Exists(file))
                        {
                            _host = (string)JObject.Parse(File.ReadAllText(file))["NdrHost"] ?? string.Empty;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, "");
                    }
                }
                return _host;
            }
        }

        public void RefreshThreeModeCategories(string category, string parentId, Action<List<ResourceTag>> callback)
        {
            Request(string.Format("v0.1/{0}/tags?parent={1}", Escape(category), Escape(parentId)), json => json == null ? null : JsonConvert.DeserializeObject<List<ResourceTag>>(json), callback);
        }

        public void LoadThreeDTagTotal(string tagId, Action<int> callback)
        {
            Request(string.Format("v0.1/tags/{0}/total", Escape(tagId)), json => json == null ? 0 : JsonConvert.DeserializeObject<int>(json), callback);
        }

        /// <summary>
        /// One page (from 1) of the tag's resources matching the keyword; the answer becomes the
        /// current result.
        /// </summary>
        public void LoadThreeModes(string category, string tagId, Action<ResourceResultEntity> callback, int page, string keyword)
        {
            string path = string.Format("v0.1/{0}/resources?tag={1}&page={2}&size={3}&words={4}", Escape(category), Escape(tagId), page, PageSize, Escape(keyword));
            Request(path, json =>
            {
                ResourceResultEntity result = json == null ? new ResourceResultEntity { StatusCode = -1 } : JsonConvert.DeserializeObject<ResourceResultEntity>(json);
                result.TagId = tagId;
                result.PageNumber = page;
                result.PageSize = PageSize;
                return result;
            }, result =>
            {
                CurrentResourceResultEntity = result;
                callback(result);
            });
        }

        public void UpdateDownloadsAndLikes(string identifier, Action<ResourceStatistics> callback)
        {
            Request(string.Format("v0.1/resources/{0}/statistics", Escape(identifier)), json => json == null ? null : JsonConvert.DeserializeObject<ResourceStatistics>(json), info =>
            {
                if (info != null)
                {
                    callback(info);
                }
            });
        }

        /// <summary>
        /// Asks for at most count words starting like the text; returns the request's code, which
        /// the callback gets back with the text and the words.
        /// </summary>
        public int OnSearchAssoicate(string words, Action<int, string, string[]> callback, int count)
        {
            int code = ++_searchCode;
            Request(string.Format("v0.1/search/words?words={0}&limit={1}", Escape(words), count),
                json => json == null ? new string[0] : JsonConvert.DeserializeObject<string[]>(json), result => callback(code, words, result));
            return code;
        }

        public void LoadThumbnail(string url, Action<Texture2D> callback)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            Observable.Start(() => Download(url)).ObserveOnMainThread().Subscribe(bytes =>
            {
                Texture2D texture = new Texture2D(2, 2);
                if (bytes != null && texture.LoadImage(bytes))
                {
                    callback(texture);
                }
            });
        }

        public bool NonsupportThreeDResources(string formatType)
        {
            return !SupportedThreeDFormats.Contains((formatType ?? string.Empty).Trim().TrimStart('.').ToLowerInvariant());
        }

        /// <summary>
        /// The local file of a downloaded resource, "" when it has none yet.
        /// </summary>
        public string LoadFile(string category, string identifier, string platform = "", int version = 0)
        {
            DownloadObjectItem item = HttpDownloadBigFileManager.Instance.GetDownloadedInfo(identifier);
            if (item != null && item.fileSavePath != null && item.fileSavePath.Count > 0 && File.Exists(item.fileSavePath[0]))
            {
                return item.fileSavePath[0];
            }
            string path = ResFactory.Instance.GetFilePathByResourceId(identifier, category, platform, version > 0 ? version.ToString() : "");
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : string.Empty;
        }

        public string GetExerisesPath(string identifier)
        {
            return LoadFile("Exercises", identifier);
        }

        /// <summary>
        /// Asks the server for the file's address and hands it to the download manager, whose
        /// listeners report progress, state and the end.
        /// </summary>
        public void DownloadFile(string category, ResourceEntity entity)
        {
            Request(string.Format("v0.1/resources/{0}/download", Escape(entity.Identifier)), json => json == null ? null : (string)JObject.Parse(json)["url"], url =>
            {
                if (string.IsNullOrEmpty(url))
                {
                    LogHelper.LogError("No download address for " + entity.Identifier);
                    return;
                }
                string savePath = Path.Combine(Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, category),
                    entity.Identifier + "." + (entity.FormatType ?? string.Empty).Trim().TrimStart('.'));
                HttpDownloadBigFileManager.Instance.LoadObjects(entity.Title, entity.Title, entity.Identifier, new List<string> { url }, new List<string> { savePath },
                    DownloadPriority.Middle, entity.CoverUrl, category, entity.FormatType, entity, string.Empty, false);
            });
        }

        public void AddDownloadFinishEventListener(UnityAction<string, List<string>> listener)
        {
            HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.AddListener(listener);
        }

        public void RemoveDownloadFinishEventListener(UnityAction<string, List<string>> listener)
        {
            HttpDownloadBigFileManager.Instance.OnDownloadCompleteEvent.RemoveListener(listener);
        }

        public void AddProgressEventListener(UnityAction<string, DownloadObjectItem> listener)
        {
            HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.AddListener(listener);
        }

        public void RemoveProgressEventListener(UnityAction<string, DownloadObjectItem> listener)
        {
            HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.RemoveListener(listener);
        }

        public void AddDownloadStateChangeListener(UnityAction<DownloadObjectItem> listener)
        {
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.AddListener(listener);
        }

        public void RemoveDownloadStateChangeListener(UnityAction<DownloadObjectItem> listener)
        {
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.RemoveListener(listener);
        }

        private void Request<T>(string path, Func<string, T> parse, Action<T> callback)
        {
            string host = Host;
            Observable.Start(() =>
            {
                string json = null;
                if (!string.IsNullOrEmpty(host))
                {
                    byte[] bytes = Download(host.TrimEnd('/') + "/" + path);
                    json = bytes == null ? null : Encoding.UTF8.GetString(bytes);
                }
                try
                {
                    return parse(json);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex, "");
                    return parse(null);
                }
            }).ObserveOnMainThread().Subscribe(callback);
        }

        private static byte[] Download(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadData(url);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
                return null;
            }
        }

        private static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
