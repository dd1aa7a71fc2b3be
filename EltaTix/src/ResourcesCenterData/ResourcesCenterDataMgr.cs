using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using EltaTix.ResourcesCenterData.DataModel;
using GarreLor;
using PriviZo.Network.ContentManager;
using ResClassify.Scripts;
using ResClassify.Scripts.Bean;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace EltaTix.ResourcesCenterData
{
    /// <summary>
    /// 资源中心数据：the online catalogue's client (ResClassify, in ResClassifyScripts/) asked for the resource store's
    /// categories, pages of resources, search results and download addresses, with the answer handed
    /// back on the main thread. Its service reads the hosts of ResClassify/ResClassifyConfig.json; a
    /// failed or unanswered request answers null (a page answer has StatusCode -1). Files come from the
    /// download manager or the ResFactory cache.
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

        // A request the catalogue never answers is given up after this.
        private static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(15);

        // 与 ItemModel 能导入的模型格式一致
        private static readonly HashSet<string> SupportedThreeDFormats = new HashSet<string> { "ab", "assetbundle", "dae", "obj", "fbx", "3ds", "3mf" };

        private int _searchCode;
        private List<Action<bool>> _waitingInit;

        public ResourceResultEntity CurrentResourceResultEntity { get; private set; }

        public void RefreshThreeModeCategories(string category, string parentId, Action<List<ResourceTag>> callback)
        {
            FrontCategoryFliter fliter = new FrontCategoryFliter().SetDimensionId(ResInfoConfig.CATEGORY_RESOURCE_STORE)
                .SetTagId(string.IsNullOrEmpty(parentId) ? category : parentId);
            Request(() => ResClassifyData.Instance.GetFrontCategory(fliter), items => callback(items == null ? null :
                items.ConvertAll(item => new ResourceTag { Identifier = item.id, Title = item.name })));
        }

        public void LoadThreeDTagTotal(string tagId, Action<int> callback)
        {
            Request(() => ResClassifyData.Instance.GetFrontCategoryList(ResourceFliter(tagId, null, 1, 1)), result =>
            {
                if (result != null)
                {
                    callback(result.total);
                }
            });
        }

        /// <summary>
        /// One page (from 1) of the tag's resources matching the keyword; the answer becomes the
        /// current result.
        /// </summary>
        public void LoadThreeModes(string category, string tagId, Action<ResourceResultEntity> callback, int page, string keyword)
        {
            Request(() => ResClassifyData.Instance.GetFrontCategoryList(ResourceFliter(tagId, keyword, page, PageSize)), answer =>
            {
                ResourceResultEntity result = new ResourceResultEntity { TagId = tagId, PageNumber = page, PageSize = PageSize, StatusCode = answer == null ? -1 : 0 };
                if (answer != null && answer.items != null)
                {
                    result.Count = answer.total;
                    result.Items = answer.items.ConvertAll(item => new ResourceEntity
                    {
                        Identifier = item.id,
                        Title = item.name,
                        Author = item.author,
                        FormatType = item.formatType,
                        CoverUrl = item.cover,
                        // The catalogue names no picture but the cover, which is the preview too.
                        Previews = new List<string> { item.cover },
                    });
                }
                CurrentResourceResultEntity = result;
                callback(result);
            });
        }

        /// <summary>
        /// The catalogue tells no download or like counts of a resource, so nothing is answered.
        /// </summary>
        public void UpdateDownloadsAndLikes(string identifier, Action<ResourceStatistics> callback)
        {
        }

        /// <summary>
        /// Searches the store for at most count resources like the text; returns the request's code,
        /// which the callback gets back with the text and the resources' titles.
        /// </summary>
        public int OnSearchAssoicate(string words, Action<int, string, string[]> callback, int count)
        {
            int code = ++_searchCode;
            Request(() => ResClassifyData.Instance.GetResSearchDetail(ResourceFliter(null, words, 1, count)), result =>
                callback(code, words, result == null || result.items == null ? new string[0] : result.items.ConvertAll(item => item.name).ToArray()));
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
            Request(() => ResClassifyData.Instance.GetFrontCategoryResourcesUrl(entity.Identifier, category, ""), info =>
            {
                if (info == null || string.IsNullOrEmpty(info.url))
                {
                    LogHelper.LogError("No download address for " + entity.Identifier);
                    return;
                }
                string savePath = Path.Combine(Path.Combine(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory, category),
                    entity.Identifier + "." + (entity.FormatType ?? string.Empty).Trim().TrimStart('.'));
                HttpDownloadBigFileManager.Instance.LoadObjects(entity.Title, entity.Title, entity.Identifier, new List<string> { info.url }, new List<string> { savePath },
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

        // Pages of the store count from 0 at the service.
        private static FrontCategoryResFliter ResourceFliter(string tagId, string words, int page, int size)
        {
            return new FrontCategoryResFliter().SetDimensionId(ResInfoConfig.CATEGORY_RESOURCE_STORE).SettagId(tagId).SetWords(words).SetPage(page - 1).SetSize(size);
        }

        private void Request<T>(Func<IObservable<T>> call, Action<T> callback) where T : class
        {
            WhenReady(ready =>
            {
                bool answered = false;
                Action<T> answer = result =>
                {
                    if (!answered)
                    {
                        answered = true;
                        callback(result);
                    }
                };
                if (!ready)
                {
                    answer(null);
                    return;
                }
                Observable.Timer(RequestTimeout).Subscribe(_ => answer(null));
                call().ObserveOnMainThread().Subscribe(answer, ex =>
                {
                    LogHelper.LogError(ex, "");
                    answer(null);
                });
            });
        }

        /// <summary>
        /// Starts the catalogue client once (it fetches the project's tag dimensions); on failure its
        /// service object is dropped, so the next request starts it again.
        /// </summary>
        private void WhenReady(Action<bool> then)
        {
            if (_waitingInit != null)
            {
                _waitingInit.Add(then);
                return;
            }
            if (GameObject.Find("ServerObj") != null)
            {
                then(true);
                return;
            }
            _waitingInit = new List<Action<bool>> { then };
            ResClassifyComponent.Instance.Init(ok => Observable.Start(() => ok).ObserveOnMainThread().Subscribe(ready =>
            {
                List<Action<bool>> waiting = _waitingInit;
                _waitingInit = null;
                if (!ready)
                {
                    GameObject.DestroyImmediate(GameObject.Find("ServerObj"));
                }
                waiting.ForEach(action => action(ready));
            }));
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

    }
}
