/*
 * Resolves resources to download URLs and starts file downloads, merging duplicate requests. The
 * GUID paths ask DownloadApi for the resource record, pick a location from tech_info (assets) or
 * preview_info (logos), and turn it into a static URL on CsHost; DownloadByUrl skips the lookup.
 * Both paths then hand the request to DownLoadAsset, which registers it with DownloadQueueMgr.
 * DownloadingTaskList holds requests in flight, and a matching new request only chains its
 * callback and progress onto the existing entry. Init must run first, since it creates the list
 * and the API client.
 */
namespace GarreLor
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using UnityEngine;
    internal class DownloadMgr
    {
        /// <summary>
        /// Set by the first Init so that later Init calls change nothing; SetInit is the way to
        /// change hosts afterwards.
        /// </summary>
        private bool isInit;
        private static DownloadMgr instance;
        /// <summary>
        /// Static so that the static GetRealDownUrl can put it in front of every resolved download
        /// URL; every instance shares it.
        /// </summary>
        private static string CsHost;
        /// <summary>
        /// Created by Init; GetAssetByGuid uses it to fetch the record (tech_info, preview_info,
        /// life_cycle) for a GUID.
        /// </summary>
        public DownloadApi _downloadApi;
        /// <summary>
        /// Requests in flight. An entry is added when its lookup or download starts and removed in
        /// its completion handler before the callbacks run; a matching new request is merged into
        /// the entry instead of being added.
        /// </summary>
        private List<DownloadInfo> DownloadingTaskList;

        /// <summary>
        /// Only the first call takes effect; fiddlerPort goes unchanged to DownloadApi.
        /// </summary>
        public void Init(string csHost, string serverHost, int fiddlerPort = 0)
        {
            if (!isInit)
            {
                isInit = true;
                CsHost = csHost;
                _downloadApi = new DownloadApi(serverHost, fiddlerPort);
                DownloadingTaskList = new List<DownloadInfo>();
            }
        }

        /// <summary>
        /// CsHost changes only when the new value is non-empty and different. ServerHost changes
        /// only once Init has created the API client, so calling this before Init leaves the server
        /// host unset.
        /// </summary>
        public void SetInit(string csHost, string serverHost)
        {
            if (string.Compare(CsHost, csHost) != 0 && !string.IsNullOrEmpty(csHost))
            {
                CsHost = csHost;
            }
            if (_downloadApi != null && _downloadApi.ServerHost.CompareTo(serverHost) != 0)
            {
                _downloadApi.ServerHost = serverHost;
            }
        }
       
        public void DownloadLogoByGuid(DownLoadLogoData logoInfo, string localFloder, DownloadFinished finished, bool important)
        {
            // The resource id comes from the logo model, and the model's ImageSizeValue is the
            // size that GetUrlPathByPreviewInfo later appends to the preview URL.
            DownloadInfo info = new DownloadInfo(logoInfo.taskID, logoInfo.Id, logoInfo.logoModel.ResourceID, localFloder, "", "", "", LODValue.LOD0, ResStyle.NONE, false);
            info.FileType = FileType.Logo;
            info.logoModel = logoInfo.logoModel;
            this.GetAssetByGuid(info, finished, "", logoInfo.logoModel.ImageSizeValue, important);
        }
        /// <summary>
        /// 通过GUID下载资源
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="id">ID</param>
        /// <param name="model">资源类型</param>
        /// <param name="localFloder">本地路径</param>
        /// <param name="finished">下载完成回调</param>
        /// <param name="important"></param>
        public void DownloadAssetByGuid(string taskID, string id, DownloadModel model, string localFloder, DownloadFinished finished, bool important)
        {
            // Category, LOD, style and ExactMatch from the model steer key choice in
            // GetUrlPathByTecinfo. The Size80 passed next is read only on the logo branch, so it
            // has no effect here.
            DownloadInfo info = new DownloadInfo(taskID, id, model.ResourceId, localFloder, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
            this.GetAssetByGuid(info, finished, "", ImageSize.Size80, important);
            
        }

        public void DownloadByUrl(string taskID, string id, string url, string localFloder, DownloadFinished finished, bool important, ResStyle resStyle = ResStyle.NONE)
        {
            // Downloads a known URL without a server lookup. An empty url or folder fails at once
            // through finished; otherwise the request merges with an in-flight one for the same
            // URL or is started by DownLoadAsset.
            DownloadInfo info = new DownloadInfo(id);
            info.FileType = FileType.UnKnow;
            info.LocalFloder = localFloder;
            if (string.IsNullOrEmpty(url))
            {
                // A progress delegate fixed at 1.0 makes the failed request read as finished to
                // anyone polling its progress.
                info.downloadProgress = new DownloadProgress(delegate {
                    return 1.0;
                });
                info.Error = "url不正确, url:" + url;
                if (finished != null)
                {
                    DownloadData data = new DownloadData(id, url, LODValue.LOD0, "", "", info.Error, resStyle, false, "", "");
                    data.ErrorCode = ResFactoryErrorCode.ParameterError;
                    finished(data);
                }
            }
            else if (string.IsNullOrEmpty(localFloder))
            {
                info.downloadProgress = new DownloadProgress(delegate {
                    return 1.0;
                });
                info.Error = "文件不存在";
                if (finished != null)
                {
                    // Unlike the empty-url case, ErrorCode is left at its default here.
                    DownloadData data = new DownloadData(id, url, LODValue.LOD0, "", "", info.Error, resStyle, false, "", "");
                    finished(data);
                }
            }
            else
            {
                info.Url = url;
                info.ResourceId = "";
                info.Version = "";
                info.TaskID = taskID;
                // The duplicate check runs before LocalPath and the callback are set, because a
                // merged request never starts a download of its own; IsSameUrl decides what counts
                // as the same.
                for (int i = 0; i < DownloadingTaskList.Count; i++)
                {
                    if (info.IsSameUrl(DownloadingTaskList[i]))
                    {
                        DownloadingTaskList[i].DownloadFinishCallback += finished;
                        DownloadingTaskList[i].downloadProgress += info.downloadProgress;
                        return;
                    }
                }
                info.LocalPath = info.LocalFloder + info.FileName;
                string fileName = info.FileName;
                // The query part is cut from the local file name: a FileName of 'a.png?ver=3'
                // gives LocalFloder + 'a.png'. Only the text from the last '?' is removed, so
                // 'a?b?c' keeps 'a?b'.
                if (fileName.Contains("?"))
                {
                    int queryIndex = fileName.LastIndexOf("?");
                    fileName = fileName.Substring(0, queryIndex);
                }
                info.LocalPath = info.LocalFloder + fileName;
                // The callback is stored on the entry rather than passed down, so callbacks merged
                // in later by other requests also fire.
                info.DownloadFinishCallback = finished;
                DownloadingTaskList.Add(info);
                // The handler removes the entry before running the chained callbacks, so a
                // callback that asks for the same URL again starts a fresh request instead of
                // merging into a finished one.
                this.DownLoadAsset(info, delegate (DownloadData data) {
                    DownloadingTaskList.Remove(info);
                    if (info.DownloadFinishCallback != null)
                    {
                        info.DownloadFinishCallback(data);
                    }
                }, important);
            }
        }

        public void StopAllDownloadTask()
        {
            // Aborts every request DownloadQueueMgr holds, which includes each one DownLoadAsset
            // registered.
            DownloadQueueMgr.Instance.AbortAllTasks();
        }
        /// <summary>
        /// 通过guid下载资源
        /// </summary>
        /// <param name="downloadInfo"></param>
        /// <param name="finished"></param>
        /// <param name="platform"></param>
        /// <param name="imageSize"></param>
        /// <param name="important"></param>
        private void GetAssetByGuid(DownloadInfo downloadInfo, DownloadFinished finished, string platform, ImageSize imageSize, bool important)
        {
            // A resource id that is not a GUID, or an empty folder, fails at once with
            // ParameterError; IsGuid also rejects null or empty ids.
            if (!IsGuid(downloadInfo.ResourceId) || string.IsNullOrEmpty(downloadInfo.LocalFloder))
            {
                downloadInfo.Error = "本地文件参数缺失";
                downloadInfo.downloadProgress = new DownloadProgress(delegate {
                    return 1.0;
                });
                if (finished != null)
                {
                    DownloadData data = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath, downloadInfo.Error, downloadInfo.ResStyle, false, "", "");
                    data.ErrorCode = ResFactoryErrorCode.ParameterError;
                    finished(data);
                }
            }
            else
            {
                // With no platform given (both public callers pass an empty string), the running
                // player picks it. Android gives ANDROID, PS4 gives PS4, and iPhone or the macOS
                // editor or player gives IOS; anything else gives 'pc'. GetUrlPathByTecinfo
                // lowercases this value into the tech_info key.
                if (Application.platform == RuntimePlatform.Android)
                {
                    downloadInfo.Platform = (platform == Platform.NONE.ToString()) || string.IsNullOrEmpty(platform) ? Platform.ANDROID.ToString() : platform;
                }
                else if (Application.platform == RuntimePlatform.PS4)
                {
                    downloadInfo.Platform = (platform == Platform.NONE.ToString()) || string.IsNullOrEmpty(platform) ? Platform.PS4.ToString() : platform;
                }
                else if (((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.OSXEditor)) || (Application.platform == RuntimePlatform.OSXPlayer))
                {
                    downloadInfo.Platform = (platform == Platform.NONE.ToString()) || string.IsNullOrEmpty(platform) ? Platform.IOS.ToString() : platform;
                }
                else
                {
                    downloadInfo.Platform = (platform == Platform.NONE.ToString()) || string.IsNullOrEmpty(platform) ? "pc" : platform;
                }
                string unityVersion = Application.unityVersion;
                // Every 2017.x runtime reports the one fixed version string set below, so they all
                // look up the same package and platform keys; other runtimes use their own version
                // string.
                if (unityVersion.StartsWith("2017"))
                {
                    downloadInfo.UnityVersion = "2017.4.5f1";
                }
                else
                {
                    downloadInfo.UnityVersion = unityVersion;
                }
                // NONE means no category was requested. GetUrlPathByTecinfo then matches by
                // platform and may fall back to config or source.
                if (string.IsNullOrEmpty(downloadInfo.VrLifeCategory))
                {
                    downloadInfo.VrLifeCategory = FileCategory.NONE.ToString();
                }
                // Merges with an in-flight request for the same resource, as IsSameResource
                // decides. The callback and progress are chained onto that entry, and no second
                // server lookup is made.
                for (int i = 0; i < DownloadingTaskList.Count; i++)
                {
                    if (downloadInfo.IsSameResource(DownloadingTaskList[i]))
                    {
                        DownloadingTaskList[i].DownloadFinishCallback += finished;
                        DownloadingTaskList[i].downloadProgress += downloadInfo.downloadProgress;
                        return;
                    }
                }
                downloadInfo.DownloadFinishCallback = finished;
                DownloadingTaskList.Add(downloadInfo);
                // The record is fetched asynchronously and the rest runs in the callback. The
                // entry stays in DownloadingTaskList until one of the three outcomes below removes
                // it.
                _downloadApi.GetDownloadInfo(downloadInfo.ResourceId, delegate (DownloadBody info, string error) {
                    // The lookup counts as failed when the error is non-empty or any of the four
                    // parts is missing, including preview_info for non-logo requests; it is
                    // reported as NetError.
                    if (((info == null) || (info.tech_info == null)) || ((info.preview_info == null) || (info.life_cycle == null)) || !string.IsNullOrEmpty(error))
                    {
                        if (!string.IsNullOrEmpty(error))
                        {
                            downloadInfo.Error = error;
                        }
                        else
                        {
                            downloadInfo.Error = "网络请求出错（可能原因：传入的GUID在NDR上找不到或者网络连接有问题）";
                        }
                        downloadInfo.downloadProgress = new DownloadProgress(delegate {
                            return 1.0;
                        });
                        DownloadingTaskList.Remove(downloadInfo);
                        if (downloadInfo.DownloadFinishCallback != null)
                        {
                            DownloadData errorData = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath, downloadInfo.Error, downloadInfo.ResStyle, false, downloadInfo.Platform, downloadInfo.VrLifeCategory);
                            errorData.ErrorCode = ResFactoryErrorCode.NetError;
                            downloadInfo.DownloadFinishCallback(errorData);
                        }
                    }
                    else
                    {
                        string url = "";
                        Dictionary<string, DownloadBody.Tech_infoItem> techInfoItems = info.tech_info;
                        // Logos take their URL from preview_info; all other files take it from
                        // tech_info.
                        if (downloadInfo.FileType == FileType.Logo)
                        {
                            url = GetUrlPathByPreviewInfo(info.preview_info, downloadInfo.logoModel, imageSize);
                        }
                        else
                        {
                            string strResultCategory = "";
                            url = GetUrlPathByTecinfo(techInfoItems, downloadInfo.VrLifeCategory, downloadInfo.Platform, downloadInfo.UnityVersion, downloadInfo.Lod, downloadInfo.ResStyle, downloadInfo.ExactMatch, out strResultCategory);
                            // Only a request made with NONE adopts the category actually found.
                            // Data built from this info later then carries that category, for
                            // example CONFIG_FILE after the config fallback.
                            if (!string.IsNullOrEmpty(url) && (downloadInfo.VrLifeCategory == FileCategory.NONE.ToString()))
                            {
                                downloadInfo.VrLifeCategory = strResultCategory;
                            }
                        }
                        // An empty URL means no key matched or the location was rejected, and the
                        // request ends with ResourceNotFound. For logos the message names the
                        // three LogoModel fields that formed the preview key.
                        if (string.IsNullOrEmpty(url))
                        {
                            string message = "";
                            if (downloadInfo.FileType == FileType.Logo)
                            {
                                message = string.Format("找不到指定资源文件 ID = {0}, Camera = {1}, LOD = {2}, LogoType = {3}", new object[] { downloadInfo.ResourceId, downloadInfo.logoModel.CameraPosition.ToString(), downloadInfo.logoModel.SizeValue.ToString(), downloadInfo.logoModel.MultiLogoType.ToString() });
                                MyDebug.Log("(下载过程中，GUID在NDR上的解析)LogoModel 传入的LogoType，CameraPos, LodValue 三个参数匹配不到NDR上的记录！（可能原因：组合的参数不在规定内，或NDR上还未上传相应缩略图）", LogType.ERROR);
                            }
                            else
                            {
                                message = string.Format("(下载过程中，GUID在NDR上的解析)找不到指定资源文件 ID = {0}, File = {1}, LOD = {2}, Style = {3}", new object[] { downloadInfo.ResourceId, downloadInfo.VrLifeCategory, downloadInfo.Lod, downloadInfo.ResStyle });
                                MyDebug.Log(message, LogType.ERROR);
                            }
                            downloadInfo.Error = message;
                            downloadInfo.downloadProgress = new DownloadProgress(delegate {
                                return 1.0;
                            });
                            DownloadingTaskList.Remove(downloadInfo);
                            if (downloadInfo.DownloadFinishCallback != null)
                            {
                                DownloadData notFoundData = new DownloadData(downloadInfo.Id, downloadInfo.ResourceId, downloadInfo.Lod, downloadInfo.Version, downloadInfo.LocalPath, downloadInfo.Error, downloadInfo.ResStyle, false, downloadInfo.Platform, downloadInfo.VrLifeCategory);
                                notFoundData.ErrorCode = ResFactoryErrorCode.ResourceNotFound;
                                downloadInfo.DownloadFinishCallback(notFoundData);
                            }
                        }
                        else
                        {
                            // life_cycle.last_update serves as both the ver query and the stored
                            // Version, so a changed record gives a different URL.
                            string realDownUrl = GetRealDownUrl(url, info.life_cycle.last_update);
                            downloadInfo.Url = realDownUrl;
                            downloadInfo.Version = info.life_cycle.last_update;
                            // LocalPath is set only here, just before the download; the earlier
                            // error paths report whatever LocalPath held.
                            downloadInfo.LocalPath = downloadInfo.LocalFloder + downloadInfo.FileName;
                            // Same completion pattern as DownloadByUrl: the entry is removed
                            // first, then the chained callbacks run.
                            this.DownLoadAsset(downloadInfo, delegate (DownloadData data) {
                                DownloadingTaskList.Remove(downloadInfo);
                                if (downloadInfo.DownloadFinishCallback != null)
                                {
                                    downloadInfo.DownloadFinishCallback(data);
                                }
                            }, important);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// 通过地址下载文件
        /// </summary>
        /// <param name="downloadInfo"></param>
        /// <param name="finished"></param>
        /// <param name="important"></param>
        private void DownLoadAsset(DownloadInfo downloadInfo, DownloadFinished finished, bool important)
        {
            // Starts the transfer to downloadInfo.LocalPath. An empty ErrorMsg counts as success,
            // and the result is built from the whole DownloadInfo; a non-empty one gives a minimal
            // result with only TaskID, Id, Error and DownLoadError.
            HTTPClient.Module.NDCsHttpRequest cSHttpRequest = ApiService.DownloadFromCS(downloadInfo, delegate (string ErrorMsg) {
                if (!string.IsNullOrEmpty(ErrorMsg) && (finished != null))
                {
                    DownloadData data = new DownloadData {
                        TaskID = downloadInfo.TaskID,
                        Id = downloadInfo.Id,
                        Error = ErrorMsg,
                        ErrorCode = ResFactoryErrorCode.DownLoadError
                    };
                    finished(data);
                }
                else
                {
                    DownloadData data2 = new DownloadData(downloadInfo);
                    finished(data2);
                }
            }, downloadInfo.LocalPath);
            // Registering under TaskID and Id puts the request under DownloadQueueMgr's control,
            // which StopAllDownloadTask uses to abort it.
            DownloadQueueMgr.Instance.AddCsHttpRequest(downloadInfo.TaskID, downloadInfo.Id, cSHttpRequest);
        }

        /// <summary>
        /// Builds a static URL on CsHost from a server location by dropping everything up to the
        /// first '/' and adding ver. With time T, 'dir/sub/f.pkg' gives CsHost +
        /// '/v0.1/static/sub/f.pkg?ver=T'. 'dir/sub/f.jpg&amp;size=80' gets '?ver=T' placed before
        /// '&amp;size=', giving '/v0.1/static/sub/f.jpg?ver=T&amp;size=80'. A location with no '/'
        /// is kept whole, since IndexOf returns -1 and -1 + 1 is 0.
        /// </summary>
        private static string GetRealDownUrl(string location, string time)
        {
            string result = "";
            string versionQuery = "?ver=" + time;
            string sizeParam = "&size=";
            if (location.Contains(sizeParam))
            {
                // Everything from the first '&size=' to the end is treated as the size query and
                // moved behind the new ver query.
                string sizeQuery = location.Substring(location.IndexOf(sizeParam));
                string newQuery = versionQuery + sizeQuery;
                location = location.Replace(sizeQuery, newQuery);
                result = CsHost + "/v0.1/static/" + location.Substring(location.IndexOf("/") + 1);
            }
            else
            {
                result = CsHost + "/v0.1/static/" + location.Substring(location.IndexOf("/") + 1) + versionQuery;
            }
            return result;
        }

        private static bool IsGuid(string str)
        {
            // Matches only the 8-4-4-4-12 hexadecimal form, in either letter case; null or empty
            // gives false without running the regex.
            return (!string.IsNullOrEmpty(str) ? Regex.Match(str, "^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase).Success : false);
        }

        private bool IsLocationEnable(string location)
        {
            // A location passes only if it is non-empty, does not contain '/ndr/resource/temp',
            // and has no '.pkg' or has at least two characters after its last '.pkg'. 'res/a.pkg'
            // fails: length 9, '.pkg' at 5, and 5 < 4 is false. 'res/a.pkg?v=1' passes. Strings of
            // four characters or fewer with no '.pkg' also fail, since -1 is not below Length - 5.
            return (!string.IsNullOrEmpty(location) && ((location.LastIndexOf(".pkg") < (location.Length - 5)) && (location.IndexOf("/ndr/resource/temp") < 0)));
        }

        private string GetServerLocaltion(Dictionary<string, DownloadBody.Tech_infoItem> dicTechInfo, string key)
        {
            // Returns empty when the key is missing or IsLocationEnable rejects the location;
            // callers read an empty result as not found.
            string location = "";
            DownloadBody.Tech_infoItem item = new DownloadBody.Tech_infoItem();
            if (dicTechInfo.TryGetValue(key, out item))
            {
                location = this.IsLocationEnable(item.location) ? item.location : "";
            }
            return location;
        }

        private string GetUrlPathByPreviewInfo(Dictionary<string, string> preview_info, LogoModel logoModel, ImageSize imageSize)
        {
            string separator = "_";
            string id = "";
            // Builds the preview_info key from the logo model. Preview with camera and size gives
            // 'Preview_' + camera + '_' + size, and Thumb with a size but no camera gives 'Thumb_'
            // + size. With neither size nor camera, PartResPreview maps to 'png' and GIF to 'GIF'.
            // Every other combination ends in an empty URL.
            if (((logoModel.SizeValue != LogoSize.NONE) && (logoModel.CameraPosition != CameraPos.NONE)) && (logoModel.MultiLogoType == LogoType.Preview))
            {
                id = logoModel.MultiLogoType.ToString() + separator + logoModel.CameraPosition.ToString() + separator + logoModel.SizeValue.ToString();
            }
            else if (((logoModel.SizeValue != LogoSize.NONE) && (logoModel.CameraPosition == CameraPos.NONE)) && (logoModel.MultiLogoType == LogoType.Thumb))
            {
                id = logoModel.MultiLogoType.ToString() + separator + logoModel.SizeValue.ToString();
            }
            else if (((logoModel.SizeValue == LogoSize.NONE) && (logoModel.CameraPosition == CameraPos.NONE)) && ((logoModel.MultiLogoType != LogoType.Preview) && (logoModel.MultiLogoType != LogoType.Thumb)))
            {
                if (logoModel.MultiLogoType != LogoType.PartResPreview)
                {
                    if (logoModel.MultiLogoType == LogoType.GIF)
                    {
                        id = LogoType.GIF.ToString();
                    }
                }
                else
                {
                    id = "png";
                }
            }
            else
            {
                return "";
            }
            // The size text from ImageSizeModel is appended only if the stored URL has no size
            // parameter of its own.
            string imagesize = ImageSizeModel.GetImageSize(imageSize);
            return this.GetLogoUrlByPreview(preview_info, id, imagesize);
        }

        private string GetLogoUrlByPreview(Dictionary<string, string> preview_info, string key, string imagesize)
        {
            string url = "";
            // An empty key returns an empty string at once.
            if (string.IsNullOrEmpty(key))
            {
                return url;
            }
            // A missing key leaves url null (the out default); the && keeps Contains from running
            // on it, and the caller's IsNullOrEmpty check treats null as not found.
            if (preview_info.TryGetValue(key, out url) && !url.Contains("size="))
            {
                url = url + imagesize;
            }
            return url;
        }

        /// <summary>
        /// Result callback used by every download path; several can be chained on one in-flight
        /// entry.
        /// </summary>
        public delegate void DownloadFinished(DownloadData data);
        public delegate void DownloadListFinished(List<DownloadData> datas);

        private string GetUrlPathByTecinfo(Dictionary<string, DownloadBody.Tech_infoItem> tiItems, string vrcategory, string platform, string unityVersion, LODValue lod, ResStyle resStyle, bool exactMatch, out string strResultCategory)
        {
            DownloadBody.Tech_infoItem item = new DownloadBody.Tech_infoItem();
            string location = "";
            string separator = "_";
            // Keys are built from lowercase platform, LOD, Unity version and style, and the more
            // specific keys are tried first. An ANDROID LOD0 request with no style tries
            // 'android_LOD0_U3D' + version, then 'android_U3D' + version, then 'android'.
            string platformKey = platform.ToLower();
            string lodSuffix = separator + lod.ToString();
            string unitySuffix = separator + "U3D" + unityVersion;
            string styleSuffix = "";
            strResultCategory = vrcategory;
            // The style suffix is lowercase and absent for NONE, for example '_realistic2019' for
            // Realistic2019.
            if (ResStyle.NONE.ToString().ToLower() != resStyle.ToString().ToLower())
            {
                styleSuffix = separator + resStyle.ToString().ToLower();
            }
            string key;
            // Config and source use a fixed key with an optional style suffix, such as 'config' or
            // 'config_realistic2019', and have no fallback.
            if (vrcategory == FileCategory.CONFIG_FILE.ToString())
            {
                key = "config";
                if (!string.IsNullOrEmpty(styleSuffix))
                {
                    key = key + styleSuffix;
                }
                if (tiItems.TryGetValue(key, out item))
                {
                    location = this.GetServerLocaltion(tiItems, key);
                }
            }
            else if (vrcategory == FileCategory.SOURCE_FILE.ToString())
            {
                key = "source";
                if (!string.IsNullOrEmpty(styleSuffix))
                {
                    key = key + styleSuffix;
                }
                if (tiItems.TryGetValue(key, out item))
                {
                    location = this.GetServerLocaltion(tiItems, key);
                }
            }
            else if (vrcategory == FileCategory.UNITY_PACKAGE.ToString())
            {
                // Packages are keyed by Unity version: 'package_U3D' + version, plus the style if
                // one is set. Without a style, a key with a trailing '_' is tried second; with a
                // style there is no second try.
                key = "package";
                key = key + unitySuffix;
                if (!string.IsNullOrEmpty(styleSuffix))
                {
                    key = key + styleSuffix;
                    if (tiItems.TryGetValue(key, out item))
                    {
                        location = this.GetServerLocaltion(tiItems, key);
                    }
                }
                else if (tiItems.TryGetValue(key, out item))
                {
                    location = this.GetServerLocaltion(tiItems, key);
                }
                else
                {
                    key = key + separator;
                    if (tiItems.TryGetValue(key, out item))
                    {
                        location = this.GetServerLocaltion(tiItems, key);
                    }
                }
            }
            else
            {
                // Any other category, NONE included, is matched by platform. With a style, only
                // the two longer keys are tried and never the bare platform key.
                if (string.IsNullOrEmpty(styleSuffix))
                {
                    key = platformKey + lodSuffix + unitySuffix;
                    if (tiItems.TryGetValue(key, out item))
                    {
                        location = this.GetServerLocaltion(tiItems, key);
                    }
                    else
                    {
                        key = platformKey + unitySuffix;
                        if (tiItems.TryGetValue(key, out item))
                        {
                            location = this.GetServerLocaltion(tiItems, key);
                        }
                        else if (tiItems.TryGetValue(platformKey, out item))
                        {
                            location = this.GetServerLocaltion(tiItems, platformKey);
                        }
                    }
                }
                else
                {
                    key = platformKey + lodSuffix + unitySuffix + styleSuffix;
                    if (tiItems.TryGetValue(key, out item))
                    {
                        location = this.GetServerLocaltion(tiItems, key);
                    }
                    else
                    {
                        key = platformKey + unitySuffix + styleSuffix;
                        if (tiItems.TryGetValue(key, out item))
                        {
                            location = this.GetServerLocaltion(tiItems, key);
                        }
                    }
                }
                if (styleSuffix == ResStyle.Realistic2019.ToString())
                {
                    return location;
                }
                // Exact matching stops here, with no config or source fallback; it only logs a
                // warning when nothing was found.
                if (exactMatch)
                {
                    if (string.IsNullOrEmpty(location))
                    {
                        MyDebug.Log(string.Format("(下载过程中，解析NDR字段)找不到指定文件标签[{0}]的资源文件", key), LogType.WARRNING);
                    }
                    return location;
                }
                // Otherwise the code falls back to config, then to source, each with the same
                // style suffix. strResultCategory reports which of them supplied the location.
                if (string.IsNullOrEmpty(location))
                {
                    key = "config";
                    if (!string.IsNullOrEmpty(styleSuffix))
                    {
                        key = key + styleSuffix;
                    }
                    if (tiItems.TryGetValue(key, out item))
                    {
                        location = this.GetServerLocaltion(tiItems, key);
                        strResultCategory = FileCategory.CONFIG_FILE.ToString();
                    }
                }
                if (string.IsNullOrEmpty(location))
                {
                    key = "source";
                    if (!string.IsNullOrEmpty(styleSuffix))
                    {
                        key = key + styleSuffix;
                    }
                    if (tiItems.TryGetValue(key, out item))
                    {
                        location = this.GetServerLocaltion(tiItems, key);
                        strResultCategory = FileCategory.SOURCE_FILE.ToString();
                    }
                }
            }
            // The warning names the last key tried.
            if (string.IsNullOrEmpty(location))
            {
                MyDebug.Log(string.Format("(下载过程中，解析NDR字段)找不到指定文件标签[{0}]的资源文件", key), LogType.WARRNING);
            }
            return location;
        }
    }
}
