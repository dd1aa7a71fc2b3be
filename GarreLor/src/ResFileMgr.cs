/*
 * Serves resources named by GUID strings, logo models and URLs from a local cache (FileCacheMgr)
 * backed by downloads (DownloadMgr), both created by Init. A fetch validates the GUID, checks the
 * cache record and its file, and, unless IsOffline or IsCheckUpdate allows a cached answer, asks
 * _downloadApi.GetDownloadInfo for the remote record. A cached version equal to
 * life_cycle.last_update is reused; otherwise the file is downloaded and its relative path is
 * saved. Pre-download, existence, update and delete flows first walk dependencies through the
 * recursive GetLinkGuids. Progress and task state go to DownloadQueueMgr, and NetResInfoMgr
 * entries are deleted once a flow ends. Most results arrive through callbacks after the calling
 * method has returned.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;

namespace GarreLor
{
    /// <summary>
    /// One instance owns a single DownloadMgr and FileCacheMgr pair. Most methods dereference these
    /// managers, so Init has to run first. IsOffline and IsCheckUpdate are read when a fetch
    /// starts, so changing them does not affect requests already waiting on the network.
    /// </summary>
    class ResFileMgr
    {
        /// <summary>
        /// Receives a logo result paired with the LogoModel that was requested. On parameter errors
        /// the model is passed back unchanged, even when it is null.
        /// </summary>
        public delegate void GetLogoFinished(DelegateLogoData data);

        /// <summary>
        /// Receives the dependency list built so far by GetLinkGuids. It is called once per
        /// finished child, so each receiver must decide for itself when the list is complete.
        /// </summary>
        public delegate void GetLinkFinished(List<DownloadModel> linkModel);

        /// <summary>
        /// Receives one DownloadData per request. Callers in this class treat an empty Error as
        /// success and read LocalPath as the file to use.
        /// </summary>
        public delegate void GetFileFinished(DownloadData data);

        /// <summary>
        /// Receives the ResFileSizeData filled in by GetTotalBytes: isSuccess, bCountCorrect and
        /// the summed bytes.
        /// </summary>
        public delegate void GetTotalBytesFinished(ResFileSizeData data);

        /// <summary>
        /// Set once by Init and never cleared, so later Init calls keep the first hosts and cache
        /// path. Host changes go through SetInit and cache path changes go through ChangeCachePath.
        /// </summary>
        private bool isInit = false;

        //断网时是否可以继续使用本地资源
        public bool IsOffline;

        /// <summary>
        /// Holds the hosts and exposes _downloadApi, through which every remote info request in
        /// this class is made. It is created only in Init, so SetInit and all online paths need
        /// Init to have run.
        /// </summary>
        private DownloadMgr _downloadMgr;
        /// <summary>
        /// Public, and created either by Init or by ChangeCachePath. Cache record lookups, saves
        /// and deletions in this class all go through it.
        /// </summary>
        public FileCacheMgr _cacheMgr;
        /// <summary>
        /// When false, GetAssetFile and GetLogoFile answer from any cached copy without a network
        /// request. A missing local copy still goes online. The field stays false until Init sets
        /// it.
        /// </summary>
        public bool IsCheckUpdate;

        /// <summary>
        /// 用于初始化数据信息，获取文件时会调用此方法自动初始化
        /// </summary>
        /// <param name="csHost">综控业务主机地址</param>
        /// <param name="serverHost">NDR提供下载主机地址</param>
        /// <param name="dataPath">缓存数据库存放路径</param>
        /// <param name="dbName">缓存数据库名称，可以为空，如果为空会使用默认名称：FileSources。</param>
        /// <param name="fiddlerPort">开启Host代理的端口，为空则不开启，开启填具体的端口，建议直接填写13888</param>
        public void Init(string csHost, string serverHost, string dataPath, string dbName = "", int fiddlerPort = 0)
        {
            // A repeated call is ignored entirely, even with different hosts or paths. It also
            // does not turn IsCheckUpdate back on if it was switched off.
            if (!isInit)
            {
                // Both managers are built and initialised before isInit is set. The next Init call
                // checks only the flag.
                _downloadMgr = new DownloadMgr();
                _downloadMgr.Init(csHost, serverHost, fiddlerPort);
                _cacheMgr = new FileCacheMgr();
                _cacheMgr.Init(dataPath, dbName);
                isInit = true;
                // Version checking is on by default after initialisation.
                IsCheckUpdate = true;
            }
        }

        /// <summary>
        /// 当获取资源环境发生改变时，进行对应的资源连接修改
        /// 当业务主机地址或者NDR的下载地址发生变化时，调用此方法修改对应的资源连接，不用重启应用
        /// </summary>
        /// <param name="csHost">综控业务主机地址</param>
        /// <param name="serverHost">NDR提供下载主机地址</param>
        public void SetInit(string csHost, string serverHost)
        {
            // Only the download side is updated. The cache and its records are untouched, so files
            // already cached stay in use. Calling this before Init throws, because _downloadMgr is
            // still null.
            _downloadMgr.SetInit(csHost, serverHost);
        }

        /// \cond
        /// <summary>
        /// [LOGO]下载指定的LOGO。
        /// 异步，下载logo文件。
        /// 指定的内容包括guid，尺寸，logo类型，摄影机位置等。方法内部会自动检索是否已经下载了对应的logo，若有，则使用；若没有，则进行下载
        /// </summary>
        public void GetLogoFilePrivate(DownLoadLogoData logoInfo, GetLogoFinished finished = null, Action<DownloadProgress> progressAction = null)
        {
            // Stays empty for valid input. Any text placed here below selects the ParameterError
            // reply.
            string errorMsg = "";
            // The null model is checked before anything else, because the GUID checks that follow
            // read logoModel.ResourceID.
            if (logoInfo.logoModel == null)
            {
                MyDebug.Log("传入的logoModel为null ", LogType.WARRNING);

                if (finished != null)
                {
                    // Placeholders fill the reply: empty ids, LOD0 and ResStyle.NONE, with
                    // ErrorCode ParameterError. The progress callback is not called on this path.
                    DelegateLogoData data = new DelegateLogoData(new DownloadData("", "", LODValue.LOD0, "", "", "传入的logoModel为null ", ResStyle.NONE) { ErrorCode = ResFactoryErrorCode.ParameterError }, logoInfo.logoModel);
                    finished(data);
                }
                return;
            }
            // An empty id and a malformed id are told apart only by the message and the log level.
            // Both end in the same ParameterError reply.
            if (string.IsNullOrEmpty(logoInfo.logoModel.ResourceID))
            {
                MyDebug.Log("传入的GUID为空！", LogType.WARRNING);
                errorMsg = "传入的GUID为空";
            }
            else if (!IsGuid(logoInfo.logoModel.ResourceID))
            {
                MyDebug.Log("传入的GUID不符合规范：：：" + logoInfo.logoModel.ResourceID, LogType.ERROR);
                errorMsg = "传入的GUID不符合规范";
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                if (finished != null)
                {
                    // This reply keeps the requested ResourceID so the caller can tell which logo
                    // failed. The local id stays empty. Unlike GetAssetFilePrivate, no progress is
                    // sent on a parameter error.
                    DelegateLogoData data = new DelegateLogoData(new DownloadData("", logoInfo.logoModel.ResourceID, LODValue.LOD0, "", "", errorMsg, ResStyle.NONE) { ErrorCode = ResFactoryErrorCode.ParameterError }, logoInfo.logoModel);
                    finished(data);
                }
                return;
            }
            // Offline mode never touches the network. A missing file reports ResourceNotFound, and
            // progress is sent only when the logo was found.
            if (IsOffline)
            {
                //直接方法，获取本地数据进行填充
                string localPath = GetLogoPathByModel(logoInfo.logoModel);
                // The offline reply uses the task's Id and an empty version. GetLogoPathByModel
                // returns an empty path when the file is missing, and that empty path becomes the
                // error text.
                DownloadData d = new DownloadData(logoInfo.Id, logoInfo.logoModel.ResourceID, LODValue.LOD0, "", localPath, string.IsNullOrEmpty(localPath) ? "资源不存在" : "", ResStyle.NONE);
                if (!string.IsNullOrEmpty(d.Error))
                {
                    d.ErrorCode = ResFactoryErrorCode.ResourceNotFound;
                }
                DelegateLogoData data = new DelegateLogoData(d, logoInfo.logoModel);
                if (finished != null)
                {
                    finished(data);
                }
                if (progressAction != null)
                {
                    if (string.IsNullOrEmpty(d.Error))
                    {
                        // The progress object wraps a function that always returns 0. On this path
                        // finished has already been called before the progress report is sent.
                        DownloadProgress pro = new DownloadProgress(() =>
                        {
                            return 0;
                        });
                        progressAction(pro);
                    }
                }
                return;
            }
            //1、获取下载信息
            GetLogoFile(logoInfo, (data) =>
            {
                // Online fetches go through GetLogoFile with important set to true. progressAction
                // is passed along unchanged, and this wrapper only forwards the result.
                if (finished != null)
                {
                    finished(data);
                }
            }, true, progressAction);
        }


        /// <summary>
        /// [LOGO]下载指定的LOGO。
        /// 异步，下载logo文件。
        /// 指定的内容包括guid，尺寸，logo类型，摄影机位置等。方法内部会自动检索是否已经下载了对应的logo，若有，则使用；若没有，则进行下载
        /// </summary>
        public void GetLogoFile(DownLoadLogoData logoInfo, GetLogoFinished finished, bool important, Action<DownloadProgress> progressAction = null)
        {
            // A logo counts as local only when a cache record exists and its file is on disk. The
            // record alone is not enough.
            string localPath = "";
            LogoCacheData logoCache = _cacheMgr.FindLogoCacheByModel(logoInfo.logoModel);
            bool isLoalExits = LocalLogoExists(logoCache, out localPath);
            if (isLoalExits)
            {
                // With update checks off, a local logo is returned at once and its version is
                // never compared.
                if (!IsCheckUpdate)
                {
                    DelegateLogoData data = new DelegateLogoData(new DownloadData(logoCache.Id, logoInfo.logoModel.ResourceID, LODValue.LOD0, "", localPath, "", ResStyle.NONE, true), logoInfo.logoModel);
                    if (finished != null)
                    {
                        finished(data);
                    }
                    return;
                }
                // For isAlwaysNew, the local copy is handed back first and the queue's progress
                // for this task is cleared. Control then continues to the info request. Every
                // later branch stays silent for this case, whether the request fails or a download
                // finishes, so the caller gets just this one reply while the file is refreshed.
                if (logoInfo.logoModel.isAlwaysNew)
                {
                    DelegateLogoData data = new DelegateLogoData(new DownloadData(logoCache.Id, logoInfo.logoModel.ResourceID, LODValue.LOD0, "", localPath, "", ResStyle.NONE, true), logoInfo.logoModel);
                    if (finished != null)
                    {
                        finished(data);
                    }
                    DownloadQueueMgr.Instance.SetProgressNull(logoInfo.taskID);
                }
            }
            // This request is reached when there is no local logo, or when a local logo exists and
            // IsCheckUpdate is on.
            _downloadMgr._downloadApi.GetDownloadInfo(logoInfo.logoModel.ResourceID, (info, error) =>
            {
                if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                {
                    MyDebug.Log("(下载Logo)_此GUID网络请求NDR失败：" + logoInfo.logoModel.ResourceID, LogType.NONE);
                    //继续使用本地缓存(网络异常)
                    NetResInfoMgr.Instance.DeleteNetInfo(logoInfo.logoModel.ResourceID);
                    // The info entry has already been dropped. A caller answered through
                    // isAlwaysNew hears nothing more. Otherwise a local copy is returned if one
                    // exists, and a NetError is sent only when there is none.
                    if (logoInfo.logoModel.isAlwaysNew && isLoalExits)
                    {
                        return;
                    }
                    if (isLoalExits)
                    {
                        DelegateLogoData dl = new DelegateLogoData(new DownloadData(logoCache.Id, logoInfo.logoModel.ResourceID, LODValue.LOD0, "", localPath, "", ResStyle.NONE, true), logoInfo.logoModel);
                        if (finished != null)
                        {
                            finished(dl);
                            // The return sits inside the callback check. Without finished, control
                            // falls into the NetError branch below, which then also calls nothing.
                            return;
                        }
                    }
                    DelegateLogoData data = new DelegateLogoData(new DownloadData(logoInfo.Id, logoInfo.logoModel.ResourceID, LODValue.LOD0, "", "", "网络请求异常（可能原因：传入的GUID在NDR上找不到或者网络连接有问题），本地查找不到对应的资源", ResStyle.NONE, true) { ErrorCode = ResFactoryErrorCode.NetError }, logoInfo.logoModel);
                    if (finished != null)
                    {
                        finished(data);
                    }
                    return;
                }
                //不更新 且 本地存在logo文件
                if (!logoInfo.logoModel.isAlwaysNew && isLoalExits && logoCache != null && logoCache.Version == info.life_cycle.last_update)
                {
                    // Reuse needs three things: isAlwaysNew off, the file on disk, and a cached
                    // Version equal to life_cycle.last_update. Versions are compared as plain
                    // strings, so any difference leads to a download instead.
                    DelegateLogoData data = new DelegateLogoData(new DownloadData(logoCache.Id, logoInfo.logoModel.ResourceID, LODValue.LOD0, "", localPath, "", ResStyle.NONE, true), logoInfo.logoModel);
                    NetResInfoMgr.Instance.DeleteNetInfo(logoInfo.logoModel.ResourceID);
                    if (finished != null)
                    {
                        finished(data);
                        return;
                    }
                }
                //直接下载
                if (logoCache == null || logoCache.Version != info.life_cycle.last_update || !isLoalExits)
                {
                    // This runs when there is no record, a different version, or no file. When the
                    // file exists with a matching version, this is skipped and the else branch
                    // only drops the info entry. That happens when isAlwaysNew is set or finished
                    // is null, because the reuse branch above otherwise returned.
                    string localCacheFolder = _cacheMgr.GetLogoCacheFloder();
                    _downloadMgr.DownloadLogoByGuid(logoInfo, localCacheFolder, (data) =>
                    {
                        NetResInfoMgr.Instance.DeleteNetInfo(logoInfo.logoModel.ResourceID);
                        // Only a successful download with a real path is recorded. The record
                        // stores CACHE_LOGO_PATH plus the bare file name, with the version
                        // reported by the download.
                        if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                        {
                            try
                            {
                                // A failure to save the cache record is only logged. The caller
                                // still gets the downloaded path.
                                _cacheMgr.SaveLogoCache(data.Id, data.Version, _cacheMgr.CACHE_LOGO_PATH + GetFileName(data.LocalPath), logoInfo.logoModel);
                            }
                            catch (Exception ex)
                            {
                                MyDebug.Log("GetLogoFile Exception:" + ex, LogType.WARRNING);
                            }
                        }
                        // An isAlwaysNew caller with a local copy was answered before the request,
                        // so the downloaded result is not reported to it. The saved record still
                        // points at the new file.
                        if (logoInfo.logoModel.isAlwaysNew && isLoalExits)
                        {
                            return;
                        }
                        // A failed download still reaches the caller here, carrying the download's
                        // own Error.
                        DelegateLogoData dl = new DelegateLogoData(data, logoInfo.logoModel);
                        if (finished != null)
                        {
                            finished(dl);
                        }
                    }, important);
                }
                else
                {
                    //本地使用缓存文件
                    NetResInfoMgr.Instance.DeleteNetInfo(logoInfo.logoModel.ResourceID);
                }
            });
        }


        /// <summary>
        /// [资源]下载指定的资源.
        /// 异步，下载文件文件。
        /// 指定的内容包括guid，尺寸，文件类型，摄影机位置等。方法内部会自动检索是否已经下载了对应的logo，若有，则使用；若没有，则进行下载
        /// </summary>
        public void GetAssetFilePrivate(string taskID, DownloadModel model, GetFileFinished finished, bool isAlwaysDown, bool important, Action<DownloadProgress> progressAction = null)
        {
            string errorMsg = "";
            // A null model yields a ParameterError with placeholder fields. Here a zero progress
            // report is sent before finished, the reverse of the order used on the offline path
            // below.
            if (model == null)
            {
                MyDebug.Log("传入的Model为null !", LogType.WARRNING);
                if (finished != null)
                {
                    DownloadData finishedata = new DownloadData("", "", LODValue.LOD0, "", "", "传入的Model为null ", ResStyle.NONE);
                    finishedata.ErrorCode = ResFactoryErrorCode.ParameterError;
                    if (progressAction != null)
                    {
                        DownloadProgress pro = new DownloadProgress(() =>
                        {
                            return 0;
                        });
                        progressAction(pro);
                    }
                    if (finished != null)
                    {
                        finished(finishedata);
                    }
                    return;
                }
            }
            // Empty and malformed ids differ only in their message. Both are logged as errors and
            // lead to the same ParameterError reply.
            if (string.IsNullOrEmpty(model.ResourceId))
            {
                errorMsg = "资源GUID为空";
                MyDebug.Log(errorMsg, LogType.ERROR);
            }
            else if (!IsGuid(model.ResourceId))
            {
                errorMsg = "传入的GUID不符合规范:::" + model.ResourceId;
                MyDebug.Log(errorMsg, LogType.ERROR);
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                // Unlike the error reply in GetAssetFile, this one keeps the model's ResourceId,
                // Lod and resStyle so the caller can match it to the request.
                DownloadData finishedata = new DownloadData("", model.ResourceId, model.Lod, "", "", errorMsg, model.resStyle);
                finishedata.ErrorCode = ResFactoryErrorCode.ParameterError;
                if (progressAction != null)
                {
                    DownloadProgress pro = new DownloadProgress(() =>
                    {
                        return 0;
                    });
                    progressAction(pro);
                }
                if (finished != null)
                {
                    finished(finishedata);
                }
                return;
            }
            // Offline file lookups report a missing file as ParameterError, unlike logos, which
            // use ResourceNotFound.
            if (IsOffline)
            {
                //直接方法，获取本地数据进行填充
                string localPath = GetFilePathByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
                // The offline reply uses model.Id and an empty version. GetFilePathByResourceId
                // returns an empty path when the file is missing, and that empty path becomes the
                // error text.
                DownloadData d = new DownloadData(model.Id, model.ResourceId, model.Lod, "", localPath, string.IsNullOrEmpty(localPath) ? "资源不存在" : "", model.resStyle);
                if (!string.IsNullOrEmpty(d.Error))
                {
                    d.ErrorCode = ResFactoryErrorCode.ParameterError;
                }
                if (finished != null)
                {
                    finished(d);
                }
                if (progressAction != null)
                {
                    if (string.IsNullOrEmpty(d.Error))
                    {
                        DownloadProgress pro = new DownloadProgress(() =>
                        {
                            return 0;
                        });
                        progressAction(pro);
                    }
                }
                return;
            }

            //1、获取下载信息
            GetAssetFile(taskID, model.Id, model, (data) =>
            {
                // The core call uses model.Id as the result id and the SingleDownLoad type, so
                // GetAssetFile records the expected bytes for taskID before downloading.
                // progressAction is used only on the error and offline paths above. Every
                // GetAssetFile reply is forwarded, including a second one under isAlwaysDown.
                if (finished != null)
                {
                    finished(data);
                }
            }, isAlwaysDown, important, InterFaceType.SingleDownLoad);
        }

        /// <summary>
        /// Core single-file flow. A file already in cache may be answered before the version check,
        /// and the network info then decides whether a download is needed. finished can be called
        /// twice when isAlwaysDown is set: once with the local file and again after a forced
        /// download. The second call is suppressed only when a local copy existed.
        /// </summary>
        public void GetAssetFile(string q_taskID, string id, DownloadModel model, GetFileFinished finished, bool isAlwaysDown, bool important, InterFaceType interfaceType)
        {
            string errorMsg = "";
            // A null model and an empty id share one message. Validation runs here as well because
            // batch and pre-download callers reach this method directly.
            if (model == null || string.IsNullOrEmpty(model.ResourceId))
            {
                errorMsg = "资源GUID为空";
                MyDebug.Log(errorMsg, LogType.WARRNING);
            }
            else if (!IsGuid(model.ResourceId))
            {
                errorMsg = "传入的GUID不符合规范:::" + model.ResourceId;
                MyDebug.Log(errorMsg, LogType.ERROR);
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                // This error reply carries no ids, LOD0 and ResStyle.NONE, so a batch caller
                // cannot tell from it which model failed.
                DownloadData data = new DownloadData("", "", LODValue.LOD0, "", "", errorMsg, ResStyle.NONE);
                data.ErrorCode = ResFactoryErrorCode.ParameterError;
                if (finished != null)
                {
                    finished(data);
                }
                return;
            }
            // The lookup honours model.ExactMatch. The combined-resource branch below may switch
            // that flag on in the model itself, which affects later calls with the same model.
            FileCacheData cacheData = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
            string fileapath = "";
            bool isLoalExits = IsLocalFileExists(cacheData, out fileapath);
            // Files imported as local (IsLocal) are never checked against the remote repository.
            if (isLoalExits && cacheData != null)
            {
                if (cacheData.IsLocal)
                {
                    // A locally imported copy is returned with the caller's id and an empty
                    // version. Cached downloads further down report cacheData.Id and
                    // cacheData.Version instead.
                    DownloadData d = new DownloadData(id, model.ResourceId, model.Lod, "", fileapath, "", model.resStyle);
                    if (finished != null)
                    {
                        finished(d);
                    }
                    return;
                }
                // With update checks off, any cached copy is returned and no network request is
                // made.
                if (!IsCheckUpdate)
                {
                    if (interfaceType == InterFaceType.PreDownLoad || interfaceType == InterFaceType.BatchDownLoad)
                    {
                        // For pre-download and batch, UpdatePreDownData takes the size from the
                        // info cached in NetResInfoMgr. That entry is then deleted because no
                        // request follows on this path.
                        UpdatePreDownData(q_taskID, model, interfaceType);
                        NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                    }
                    DownloadData d = new DownloadData(cacheData.Id, model.ResourceId, model.Lod, cacheData.Version, fileapath, "", model.resStyle, true, cacheData.Platform, cacheData.Category);
                    if (finished != null)
                    {
                        finished(d);
                    }
                    return;
                }
                // With isAlwaysDown, the cached copy is handed back at once and progress is
                // cleared. Control then falls through to the network check so the cache can be
                // refreshed in the background.
                if (isAlwaysDown)
                {
                    if (interfaceType == InterFaceType.PreDownLoad || interfaceType == InterFaceType.BatchDownLoad)
                    {
                        // The size again comes from cached network info. Unlike the branch above,
                        // the NetResInfoMgr entry is not deleted here, because the callback of the
                        // request below deletes it on each of its paths.
                        UpdatePreDownData(q_taskID, model, interfaceType);
                    }
                    DownloadQueueMgr.Instance.SetProgressNull(q_taskID);
                    DownloadData d = new DownloadData(cacheData.Id, model.ResourceId, model.Lod, cacheData.Version, fileapath, "", model.resStyle, true, cacheData.Platform, cacheData.Category);
                    if (finished != null)
                    {
                        finished(d);
                    }
                }
            }

            //下载
            _downloadMgr._downloadApi.GetDownloadInfo(model.ResourceId, (info, error) =>
            {
                // The info reply is treated as failed unless tech_info, preview_info and
                // life_cycle are all present.
                if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                {
                    MyDebug.Log("(下载资源)此GUID请求网络失败：：：" + model.ResourceId, LogType.ERROR);
                    NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                    // The caller was already answered from cache above, so a network failure now
                    // stays silent.
                    if (isAlwaysDown && isLoalExits)
                    {
                        return;
                    }
                    if (isLoalExits && !isAlwaysDown)
                    {
                        // The fallback copy uses the caller's id rather than cacheData.Id. It
                        // passes false where the replies with a confirmed version pass true.
                        DownloadData d = new DownloadData(id, model.ResourceId, model.Lod, cacheData.Version, fileapath, "", model.resStyle, false, cacheData.Platform, cacheData.Category);
                        //非强制更新
                        if (finished != null)
                        {
                            MyDebug.Log("网络请求异常，使用本地资源 === ", LogType.NONE);
                            finished(d);
                        }
                        return;
                    }
                    // Only a request with no local copy ends here. The code is NetError both for
                    // an id unknown remotely and for a connection problem, because the reply looks
                    // the same in both cases.
                    DownloadData data = new DownloadData(id, model.ResourceId, model.Lod, "", "", "网络请求异常（可能原因：传入的GUID在NDR上找不到或者网络连接有问题），本地查找不到对应的资源", model.resStyle, false) { ErrorCode = ResFactoryErrorCode.NetError };
                    if (finished != null)
                    {
                        finished(data);
                    }
                    return;
                }
                if (interfaceType == InterFaceType.SingleDownLoad)
                {
                    // For a single download, the expected size is recorded before downloading so
                    // progress has a byte total.
                    DownloadBody.Tech_infoItem techItem = GetResTechItemInfo(info.tech_info, model.VrLifeCategory, model.Lod, model.resStyle, model.ExactMatch);
                    if (techItem != null && !string.IsNullOrEmpty(techItem.location))
                    {
                        DownloadQueueMgr.Instance.UpdateBatchProgressBytes(q_taskID, techItem.size);
                    }
                }
                // A combined resource (a config entry plus a U3D2017.4.5f1 entry) needs its config
                // file cached next to the main file when pre-downloading.
                if (interfaceType == InterFaceType.PreDownLoad && IsCombineRes(info.tech_info))
                {
                    //这里需要先缓存下xml文件
                    string tmpCategoy = model.VrLifeCategory;
                    string localxml = "";
                    // The config lookup forces exact matching so that a main-file record cannot
                    // stand in for the config record.
                    FileCacheData cacheDataxml = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, FileCategory.CONFIG_FILE.ToString(), "", "", model.Lod, model.resStyle, true);
                    bool isLocalxmlExist = IsLocalFileExists(cacheDataxml, out localxml);
                    // The config is fetched when it has no record, an outdated version, or no file
                    // on disk. Its result is not awaited, and a failure is not reported to the
                    // caller.
                    if (cacheDataxml == null || cacheDataxml.Version != info.life_cycle.last_update || !isLocalxmlExist)
                    {
                        string localCacheFolder = _cacheMgr.GetFileCacheFloder();
                        // A fresh id keeps the config record separate from the main file's record,
                        // which is saved under id.
                        string id1 = Guid.NewGuid().ToString();
                        // The model is temporarily switched to CONFIG_FILE so DownloadAssetByGuid
                        // picks the config entry. It is restored on the line after the call, so
                        // the category is read synchronously at call time. The config download is
                        // started without waiting for it to finish.
                        model.VrLifeCategory = FileCategory.CONFIG_FILE.ToString();
                        _downloadMgr.DownloadAssetByGuid(q_taskID, id1, model, localCacheFolder, (data) =>
                        {
                            if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                            {
                                // The saved category comes from data.VrLifeCategory rather than
                                // from model, whose category may already have been restored when
                                // the download completes.
                                _cacheMgr.SaveFileCache(id1, model.ResourceId, _cacheMgr.CACHE_FILE_PATH + GetFileName(data.LocalPath), model.Lod, model.resStyle, data.VrLifeCategory, "", data.Version, "");
                            }
                        }, important);
                    }
                    model.VrLifeCategory = tmpCategoy;
                    // Once the config is split out, the main file must match its category exactly,
                    // or the lookup could return the config entry.
                    model.ExactMatch = true;
                    // The main file is looked up again with exact matching, so isLoalExits and
                    // fileapath now describe the main entry only. The decisions below use these
                    // refreshed values.
                    cacheData = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, true);
                    isLoalExits = IsLocalFileExists(cacheData, out fileapath);
                }
                // A version is current only if the cached version string equals
                // life_cycle.last_update exactly.
                if (cacheData != null && cacheData.Version == info.life_cycle.last_update)
                {
                    //不更新 且 本地有资源
                    if (isLoalExits && !isAlwaysDown)
                    {
                        // With a confirmed version, the size comes from the fresh tech_info rather
                        // than from the cached network info.
                        if (interfaceType == InterFaceType.PreDownLoad || interfaceType == InterFaceType.BatchDownLoad)
                        {
                            UpdatePreDownData(q_taskID, model, interfaceType, info.tech_info);
                        }
                        // The reply uses the cached record's id and version, and that version
                        // equals last_update here.
                        DownloadData d = new DownloadData(cacheData.Id, model.ResourceId, model.Lod, cacheData.Version, fileapath, "", model.resStyle, true, cacheData.Platform, cacheData.Category);
                        NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                        if (finished != null)
                        {
                            finished(d);
                            // The return sits inside the null check. With no finished callback,
                            // control continues to the download check, which does nothing here
                            // because the version matches.
                            return;
                        }
                    }
                }
                //直接下载
                if (cacheData == null || !isLoalExits || cacheData.Version != info.life_cycle.last_update)
                {
                    // A download is needed when there is no record, no file, or a different
                    // version. Example: cached version A against remote last_update B comes here
                    // even when the file exists.
                    string localCacheFolder = _cacheMgr.GetFileCacheFloder();
                    _downloadMgr.DownloadAssetByGuid(q_taskID, id, model, localCacheFolder, (data) =>
                    {
                        NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                        if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                        {
                            // The cache stores a path relative to the cache root: CACHE_FILE_PATH
                            // plus the bare file name.
                            _cacheMgr.SaveFileCache(id, model.ResourceId, _cacheMgr.CACHE_FILE_PATH + GetFileName(data.LocalPath), model.Lod, model.resStyle, data.VrLifeCategory, "", data.Version, "");
                        }
                        // A caller answered from cache before the request gets no second reply,
                        // but the refreshed record has still been saved above.
                        if (isAlwaysDown && isLoalExits)
                        {
                            return;
                        }
                        if (finished != null)
                        {
                            finished(data);
                        }
                    }, important);
                }
                else
                {
                    // Reached when the file exists and its version matches but no reply was sent
                    // above. Either isAlwaysDown was set, so the caller already has the cached
                    // copy, or finished is null. Only the info entry is dropped.
                    NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                }
               
            });
        }

        /// <summary>
        /// Fetches a list of models. finished gets the collected results once every model has
        /// answered. On the non-pre-download path it gets an empty list if sizing fails, and null
        /// for empty input.
        /// </summary>
        public void GetAssetFiles(string taskID, List<DownloadModel> models, GetFilesFinished finished, bool isAlwaysDown, bool bPreDownload, bool isTwoCallback = false)
        {
            if (models == null || models.Count == 0)
            {
                if (finished != null)
                {
                    finished(null);
                }
                return;
            }

            // The model count is copied once, and the callbacks compare their counters against
            // this copy.
            int tmpModelCount = 0;
            tmpModelCount = models.Count;

            // One result list is shared by every callback of this call and handed to finished as
            // it stands.
            List<DownloadData> needDown = new List<DownloadData>();
            if (!bPreDownload)
            {
                GetTotalBytes(models, (result) =>
                {
                    if (result == null || !result.isSuccess)
                    {
                        List<DownloadData> a = new List<DownloadData>();
                        if (finished != null)
                        {
                            finished(a);
                        }
                        return;
                    }
                    if (result.bCountCorrect)
                    {
                        // When bCountCorrect is set, the byte total drives progress. Otherwise the
                        // count-based updates inside the callbacks take over.
                        DownloadQueueMgr.Instance.UpdateBatchProgressBytes(taskID, result.bytes);
                    }
                    int successCount = 0;
                    int comeBackCount = 0;
                    // Each callback counts returns separately from successes. The list is handed
                    // over when comeBackCount reaches the model count, whether or not the items
                    // succeeded.
                    for (int i = 0; i < models.Count; i++)
                    {
                        // Each model runs through GetAssetFile as a BatchDownLoad with important
                        // set, so cached copies record their size for the batch. Each model keeps
                        // its own Id as the result id.
                        GetAssetFile(taskID, models[i].Id, models[i], (infoDatas) =>
                        {
                            comeBackCount++;
                            // With isTwoCallback, results already current in cache (isLocalNew)
                            // are left out of the returned list.
                            if (isTwoCallback)
                            {
                                if (!infoDatas.isLocalNew)
                                {
                                    needDown.Add(infoDatas);
                                }
                            }
                            else
                            {
                                needDown.Add(infoDatas);
                            }
                            if (string.IsNullOrEmpty(infoDatas.Error))
                            {
                                successCount++;
                            }
                            // When the byte total could not be computed, progress advances by file
                            // count instead. Example: 3 of 4 successful gives a count-based
                            // progress of 3/4.
                            if (!result.bCountCorrect)
                            {
                                DownloadQueueMgr.Instance.UpdateBatchProgressBySpecial(taskID, successCount, tmpModelCount, null);
                            }
                            // A fully successful batch also gets a count update when byte totals
                            // were used. Example: 4 of 4 succeed, so successCount equals
                            // tmpModelCount and progress is set to 4/4.
                            if (successCount == tmpModelCount)
                            {
                                DownloadQueueMgr.Instance.UpdateBatchProgressBySpecial(taskID, successCount, tmpModelCount, null);
                            }
                            if (tmpModelCount == comeBackCount)
                            {
                                // ProgressCheck is told the batch finished, with its success
                                // count, before the list goes to finished. Failed items stay in
                                // the list with their Error set.
                                ProgressCheck.ProgressBatchGet(null, successCount, tmpModelCount, taskID, "finish");
                                finished(needDown);
                            }
                        }, isAlwaysDown, true, InterFaceType.BatchDownLoad);
                    }
                }, false);
            }
            else
            {
                //预下载时对下载的数据的处理
                for (int i = 0; i < models.Count; i++)
                {
                    // Pre-download skips sizing and count-based progress; PreDownLoad, the caller
                    // shown here, records the byte total before calling. Each model goes through
                    // GetAssetFile as PreDownLoad with important set.
                    GetAssetFile(taskID, models[i].Id, models[i], (infoDatas) =>
                    {
                        needDown.Add(infoDatas);
                        // Completion is judged by list size: the list is handed over once it holds
                        // as many entries as there were models.
                        if (tmpModelCount == needDown.Count)
                        {
                            finished(needDown);
                        }
                    }, isAlwaysDown, true, InterFaceType.PreDownLoad);
                }
            }
        }

        /// <summary>
        /// The URL itself serves as the resource id for both lookup and saving. Any cached copy is
        /// returned without a version check.
        /// </summary>
        public void GetFileByUrl(string taskID, string id, string url, GetFileFinished finished, bool isAlwaysDown, bool important, ResStyle resStyle, Action<DownloadProgress> progressAction = null)
        {
            string localPath = "";
            // The empty category and platform make IsLocalFileExist fall back to category NONE and
            // the runtime platform.
            if (IsLocalFileExist(url, "", "", LODValue.LOD0, out localPath, resStyle))
            {
                DownloadData d = new DownloadData(id, url, LODValue.LOD0, "", localPath, "", resStyle);
                if (finished != null)
                {
                    finished(d);
                }
                return;
            }
            // URL downloads go to the "other" cache folder, separate from the file and logo
            // folders.
            string localCacheFolder = _cacheMgr.GetOtherCacheFloder();
            _downloadMgr.DownloadByUrl(taskID, id, url, localCacheFolder, (data) =>
            {
                if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                {
                    // On success, the record stores CACHE_OTHER_PATH plus the bare file name, with
                    // empty category, platform and version fields.
                    _cacheMgr.SaveFileCache(id, url, _cacheMgr.CACHE_OTHER_PATH + GetFileName(data.LocalPath), LODValue.LOD0, resStyle, "", "", "", "");
                }
                if (finished != null)
                {
                    // The result goes to finished whether or not the download succeeded.
                    finished(data);
                }
            }, important, resStyle);
        }

        /// <summary>
        /// Returns the ratio rounded to two places and capped at 1. Example: 7 of 9 gives 0.78. A
        /// total below 1 gives 0 instead of dividing by zero.
        /// </summary>
        public float DownLoadListProgress(int existFiles, int totalFiles)
        {
            // Both counts are converted to float first. Integer division would turn 7 / 9 into 0.
            float exist = existFiles;
            float total = totalFiles;
            if (total < 1f)
            {
                return 0f;
            }
            return (float)Math.Round(Math.Min(exist / total, 1f), 2);
        }

        /// <summary>
        /// Returns the file path when both a cache record and its file exist, and an empty string
        /// otherwise. cacheData is set from the first lookup even when the file turns out to be
        /// missing, so callers can still read the record.
        /// </summary>
        public string JudgeDatasLocal(DownloadModel model, out FileCacheData cacheData)
        {
            cacheData = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
            if (cacheData != null)
            {
                // The path is resolved by a second lookup with the same arguments rather than from
                // cacheData.
                string localPath = _cacheMgr.GetFilePathByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
                if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
                {
                    return localPath;
                }
            }
            return "";
        }

        /// <summary>
        /// Wraps the cache lookup with a disk check: a stored path whose file is gone returns an
        /// empty string and logs a warning. File.Exists returns false for a null or empty path, so
        /// a missing record ends the same way.
        /// </summary>
        public string GetFilePathByResourceId(string resourceId, string category, string platform, string version, LODValue lodValue, ResStyle resStyle, bool exactMatch)
        {
            string localPath = _cacheMgr.GetFilePathByResourceId(resourceId, category, platform, version, lodValue, resStyle, exactMatch);
            if (File.Exists(localPath))
            {
                return localPath;
            }
            MyDebug.Log("(查找本地缓存)找不到对应的资源:::" + resourceId, LogType.WARRNING);
            return "";
        }

        /// <summary>
        /// The logo counterpart of the check above. The warning lists the logo type, camera
        /// position and size, the fields that tell apart logos of one resource.
        /// </summary>
        public string GetLogoPathByModel(LogoModel model)
        {
            string localPath = _cacheMgr.FindLogoPathByModel(model);
            if (File.Exists(localPath))
            {
                return localPath;
            }
            MyDebug.Log("(查找本地缓存)本地缺失对应的Logo资源：" + model.ResourceID + "   " + model.MultiLogoType.ToString() + "_" + model.CameraPosition.ToString() + "_" + model.SizeValue.ToString(), LogType.WARRNING);
            return "";
        }

        /// <summary>
        /// Refuses a null model or a malformed id before touching the cache. IsGuid also rejects an
        /// empty id.
        /// </summary>
        public bool DelFileCachePrivate(BasicModel model)
        {
            if (model == null)
            {
                MyDebug.Log("(删除资源)传入参数为空", LogType.WARRNING);
                return false;
            }
            if (!IsGuid(model.ResourceId))
            {
                MyDebug.Log("(删除资源)传入GUID不合法", LogType.WARRNING);
                return false;
            }
            return _cacheMgr.DelFileCache(model);
        }

        /// <summary>
        /// Uses the same checks as DelFileCachePrivate but deletes through the DownloadModel
        /// overload, which is the one DeleteCacheWhenStop uses.
        /// </summary>
        public bool DelFileCacheByModel(DownloadModel model)
        {
            if (model == null)
            {
                MyDebug.Log("(删除资源)传入参数为空", LogType.WARRNING);
                return false;
            }
            if (!IsGuid(model.ResourceId))
            {
                MyDebug.Log("(删除资源)传入GUID不合法", LogType.WARRNING);
                return false;
            }
            return _cacheMgr.DelFileCacheByModel(model);
        }

        /// <summary>
        /// An empty id gets its own message. Otherwise the checks match those of the file deletion
        /// helpers.
        /// </summary>
        public bool DelLogoRes(LogoModel model)
        {
            if (model == null || string.IsNullOrEmpty(model.ResourceID))
            {
                MyDebug.Log("(删除Logo)传入的参数（GUID）不能为空", LogType.WARRNING);
                return false;
            }
            if (!IsGuid(model.ResourceID))
            {
                MyDebug.Log("(删除Logo)资源ID格式不规范", LogType.WARRNING);
                return false;
            }
            return _cacheMgr.DelLogoCache(model);
        }

        /// <summary>
        /// Only an empty URL is refused. The URL is not checked as a GUID, since GetFileByUrl
        /// stores URLs as resource ids.
        /// </summary>
        public bool DeleFileByUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            return _cacheMgr.DeleFileByUrl(url);
        }

        public bool IsGuid(string str)
        {
            // Null and empty strings are refused before the regex, since Regex.Match throws on a
            // null input.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            // Accepts only the 8-4-4-4-12 hex form with no braces, in either case.
            return Regex.Match(str, "^[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}$", RegexOptions.IgnoreCase).Success;
        }


        /// <summary>
        /// Sums the remote sizes of every model. In the batch case (bPreDownLoad false), any lookup
        /// failure only clears bCountCorrect and the call still ends with isSuccess true. In the
        /// pre-download case the first failure reports isSuccess false at once.
        /// </summary>
        private void GetTotalBytes(List<DownloadModel> models, GetTotalBytesFinished finished, bool bPreDownLoad)
        {
            // One result object is shared by all reply callbacks and is filled in as replies
            // arrive.
            ResFileSizeData sizeInfo = new ResFileSizeData();
            if (models == null || models.Count == 0)
            {
                // Empty input fails at once with both flags false, without any request.
                sizeInfo.isSuccess = false;
                sizeInfo.bCountCorrect = false;
                finished(sizeInfo);
                return;
            }
            // Sizes are summed in a double, and count tracks replies whether or not they
            // succeeded.
            double totalBytes = 0;
            int count = 0;    //统计查询的个数
            // Set once a pre-download failure has been reported, so that finished is called only
            // once for the whole list.
            bool failReported = false;
            for (int i = 0; i < models.Count; i++)
            {
                DownloadModel model = models[i];
                //1、获取下载信息
                _downloadMgr._downloadApi.GetDownloadInfo(model.ResourceId, (info, error) =>
                {
                    // The counter still rises after a reported failure, but the early return keeps
                    // later replies from reaching the completion check.
                    count++;
                    if (failReported)
                    {
                        return;
                    }
                    if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                    {
                        MyDebug.Log("网络请求异常（可能原因：传入的GUID在NDR上找不到或者网络连接有问题）:::" + model.ResourceId, LogType.ERROR);
                        sizeInfo.bCountCorrect = false;
                        if (bPreDownLoad)
                        {
                            sizeInfo.isSuccess = false;
                            // After this early failure, later replies are ignored.
                            failReported = true;
                            finished(sizeInfo);
                            return;
                        }
                    }
                    else
                    {
                        // The size comes from the tech_info entry chosen for the runtime platform,
                        // Unity version, LOD and style of this model.
                        DownloadBody.Tech_infoItem techItem = GetResTechItemInfo(info.tech_info, model.VrLifeCategory, model.Lod, model.resStyle, model.ExactMatch);
                        if (techItem == null || string.IsNullOrEmpty(techItem.location))
                        {
                            sizeInfo.bCountCorrect = false; // 需要重新计算
                            if (bPreDownLoad)
                            {
                                sizeInfo.isSuccess = false;
                                failReported = true;
                                finished(sizeInfo);
                                return;
                            }
                        }
                        else
                        {
                            // Example: two found entries of 1.5 MB and 2 MB plus one missing entry
                            // give 3.5 MB, with bCountCorrect cleared in the batch case.
                            totalBytes += techItem.size;
                        }
                    }
                    // Completion is counted by replies, not by successes, so a failed reply still
                    // moves the count toward the total.
                    if (models.Count == count)
                    {
                        sizeInfo.isSuccess = true;
                        sizeInfo.bytes = totalBytes;
                        finished(sizeInfo);
                    }
                });
            }
           
        }



        /// <summary>
        /// Picks the tech_info entry for this platform, Unity version, LOD and style. Keys are
        /// built as parts joined by "_". Example on Android with LOD1 and no style: first
        /// "android_LOD1_U3D&lt;ver&gt;", then "android_U3D&lt;ver&gt;", then "android".
        /// </summary>
        private DownloadBody.Tech_infoItem GetResTechItemInfo(Dictionary<string, DownloadBody.Tech_infoItem> tiItems, string vrcategory, LODValue lod, ResStyle resStyle, bool exactMatch)
        {
            DownloadBody.Tech_infoItem techItem = null;
            string seperate = "_";
            // Application.unityVersion is the version string of the running Unity engine.
            string u3dTemp = Application.unityVersion;
            string u3dVersion;
            // Every 2017.x editor is mapped to one fixed Unity version string so it matches the
            // package keys on the server.
            if (u3dTemp.StartsWith("2017"))
            {
                u3dVersion = "2017.4.5f1";
            }
            else
            {
                u3dVersion = u3dTemp;
            }
            // With the 2017 mapping, u3dPath becomes "_U3D2017.4.5f1".
            string u3dPath = seperate + "U3D" + u3dVersion;
            // lodPath is "_" plus the enum name, for example "_LOD0" for LODValue.LOD0.
            string lodPath = seperate + lod.ToString();
            string stylePath = "";
            // ResStyle.NONE adds no style suffix. Any other style appends "_" plus its lower-case
            // name.
            if (ResStyle.NONE.ToString().ToLower() != resStyle.ToString().ToLower())
            {
                stylePath = seperate + resStyle.ToString().ToLower();
            }
            string platform = "";
            if (Application.platform == RuntimePlatform.Android)
            {
                platform = Platform.ANDROID.ToString();
            }
            else if (Application.platform == RuntimePlatform.PS4)
            {
                platform = Platform.PS4.ToString();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                platform = Platform.IOS.ToString();
            }
            else
            {
                // Platforms not listed, such as Windows and Linux, all use the key prefix "pc".
                // OSX editor and player share the IOS prefix.
                platform = "pc";
            }
            // Platform names are lower-cased, so Platform.ANDROID becomes "android", matching the
            // lower-case "pc" fallback.
            platform = platform.ToLower();

            string tmPath;
            // Config and source entries ignore platform, LOD and Unity version. Only the style
            // suffix is added, giving "config" or "config_<style>".
            if (vrcategory == FileCategory.CONFIG_FILE.ToString())
            {
                tmPath = "config";
                if (!string.IsNullOrEmpty(stylePath))
                {
                    tmPath = tmPath + stylePath;
                }
                techItem = GetTechItemByKey(tmPath, tiItems);
            }
            else if (vrcategory == FileCategory.SOURCE_FILE.ToString())
            {
                tmPath = "source";
                if (!string.IsNullOrEmpty(stylePath))
                {
                    tmPath = tmPath + stylePath;
                }
                techItem = GetTechItemByKey(tmPath, tiItems);
            }
            else if (vrcategory == FileCategory.UNITY_PACKAGE.ToString())
            {
                tmPath = "package";
                // Package keys are "package_U3D<ver>" with an optional style. Without a style, a
                // trailing "_" form is tried as the second choice.
                tmPath = tmPath + u3dPath;
                if (!string.IsNullOrEmpty(stylePath))
                { //先直接尝试强制匹配，不成功再按照循序依次重新匹配
                    // With a style, only "package_U3D<ver>_<style>" is tried. If that key is
                    // absent, techItem stays null with no further fallback.
                    tmPath = tmPath + stylePath;
                    if (tiItems.ContainsKey(tmPath))
                    {
                        techItem = GetTechItemByKey(tmPath, tiItems);
                    }
                }
                else //先直接尝试强制匹配，不成功再按照循序依次重新匹配
                {
                    if (tiItems.ContainsKey(tmPath))
                    {
                        techItem = GetTechItemByKey(tmPath, tiItems);
                    }
                    else
                    {
                        tmPath = tmPath + seperate;
                        if (tiItems.ContainsKey(tmPath))
                        {
                            techItem = GetTechItemByKey(tmPath, tiItems);
                        }
                    }
                }
            }
            else //强制匹配
            {
                // Without a style, three keys are tried from most to least specific, and the last
                // one is the bare platform key.
                if (string.IsNullOrEmpty(stylePath))//1、2、3
                {
                    tmPath = platform + lodPath + u3dPath;
                    if (tiItems.ContainsKey(tmPath))
                    {
                        techItem = GetTechItemByKey(tmPath, tiItems);
                    }
                    else
                    {
                        tmPath = platform + u3dPath;
                        if (tiItems.ContainsKey(tmPath))
                        {
                            techItem = GetTechItemByKey(tmPath, tiItems);
                        }
                        else
                        {
                            techItem = GetTechItemByKey(platform, tiItems);
                        }
                    }
                }
                else //4、5、6、7
                {
                    // With a style, two keys are tried and there is no bare-platform fallback:
                    // "<platform>_<lod>_U3D<ver>_<style>", then "<platform>_U3D<ver>_<style>".
                    tmPath = platform + lodPath + u3dPath + stylePath;
                    if (tiItems.ContainsKey(tmPath))
                    {
                        techItem = GetTechItemByKey(tmPath, tiItems);
                    }
                    else
                    {
                        tmPath = platform + u3dPath + stylePath;
                        techItem = GetTechItemByKey(tmPath, tiItems);
                    }
                }
                // ExactMatch stops the search at platform keys. Otherwise it falls back to the
                // config entry and then the source entry.
                if (exactMatch)
                {
                    if (techItem == null || string.IsNullOrEmpty(techItem.location))
                    {
                        MyDebug.Log(string.Format("找不到指定文件标签[{0}]的资源文件", tmPath), LogType.WARRNING);
                    }
                    return techItem;
                }
                //查找config_style
                if (techItem == null || string.IsNullOrEmpty(techItem.location))
                {
                    // Without exact matching, a platform miss falls back to the config entry and
                    // then to the source entry, each with the same style suffix.
                    tmPath = "config";
                    if (!string.IsNullOrEmpty(stylePath))
                    {
                        tmPath = tmPath + stylePath;
                    }
                    techItem = GetTechItemByKey(tmPath, tiItems);
                }
                //查找source_style
                if (techItem == null || string.IsNullOrEmpty(techItem.location))
                {
                    tmPath = "source";
                    if (!string.IsNullOrEmpty(stylePath))
                    {
                        tmPath = tmPath + stylePath;
                    }
                    techItem = GetTechItemByKey(tmPath, tiItems);
                }
            }
            // The log names the last key tried, so a miss reports the final fallback rather than
            // the first key.
            if (techItem == null || string.IsNullOrEmpty(techItem.location))
            {
                MyDebug.Log(string.Format("找不到指定文件标签[{0}]的资源文件", tmPath), LogType.WARRNING);
            }
            return techItem;
        }

        /// <summary>
        /// Records a model's expected size for batch progress. When no tech_info is passed, it uses
        /// the cached network info from NetResInfoMgr. If nothing is found, no size is recorded.
        /// </summary>
        private void UpdatePreDownData(string taskID, DownloadModel model, InterFaceType interfaceType, Dictionary<string, DownloadBody.Tech_infoItem> tiItems = null)
        {
            // Starts as an empty dictionary so that IsCombineRes and GetResTechItemInfo get a
            // non-null map. When no info is found, nothing matches and no size is recorded.
            Dictionary<string, DownloadBody.Tech_infoItem> techItems = new Dictionary<string, DownloadBody.Tech_infoItem>();
            if (tiItems == null)
            {
                DownloadBody info = NetResInfoMgr.Instance.FindResourceInfo(model.ResourceId);
                if (info != null && info.tech_info != null)
                {
                    techItems = info.tech_info;
                }
            }
            else
            {
                techItems = tiItems;
            }
            // Combined resources on pre-download must match exactly, so the size comes from the
            // main entry rather than the config entry.
            if (IsCombineRes(techItems) && interfaceType == InterFaceType.PreDownLoad)
            {
                // The change is made on the caller's model and persists after this call, so later
                // lookups of the same model also match exactly.
                model.ExactMatch = true;
            }
            DownloadBody.Tech_infoItem techItem = GetResTechItemInfo(techItems, model.VrLifeCategory, model.Lod, model.resStyle, model.ExactMatch);
            if (techItem != null)
            {
                // The expected size is recorded under the model's Id, with 0 bytes downloaded so
                // far.
                DownloadQueueMgr.Instance.UpdateBatchProgress(taskID, model.Id, techItem.size, 0, null);
            }
        }

        /// <summary>
        /// Returns null when the key is absent, because TryGetValue sets the out value to its
        /// default.
        /// </summary>
        private DownloadBody.Tech_infoItem GetTechItemByKey(string key, Dictionary<string, DownloadBody.Tech_infoItem> tiItems)
        {
            DownloadBody.Tech_infoItem techItem = null;
            tiItems.TryGetValue(key, out techItem);
            return techItem;
        }



        /// <summary>
        /// Parses dependency strings of the form "guid", "guid_x" or "guid_lod_style" split on "_".
        /// In the two-part form, a value that reads as a LOD sets the LOD, otherwise it sets the
        /// style. Four or more parts are skipped. A bad guid clears isSuccess but the entry is
        /// still added.
        /// </summary>
        private DownloadListIDInfo ParsingInfo(List<string> ListIDInfo, bool exactMatch)
        {
            // isSuccess starts true and is only ever cleared. A null input gives an empty list
            // that still reports success.
            DownloadListIDInfo returnList = new DownloadListIDInfo();
            returnList.isSuccess = true;
            if (ListIDInfo == null)
            {
                return returnList;
            }
            for (int i = 0; i < ListIDInfo.Count; i++)
            {
                if (!string.IsNullOrEmpty(ListIDInfo[i]))
                {
                    // Splits on "_", so "<guid>_<lod>_<style>" gives three parts.
                    string[] strPro = ListIDInfo[i].Split('_');
                    // Only the first part is checked as a GUID. A bad one is logged and flagged,
                    // but the entry is still built below.
                    if (!IsGuid(strPro[0]))
                    {
                        returnList.isSuccess = false;
                        MyDebug.Log("预下载依赖的GUID格式有问题!  ::: " + ListIDInfo[i], LogType.WARRNING);
                    }
                    int countPro = strPro.Length;
                    switch (countPro)
                    {
                        case 3:
                            {
                                // Three parts set both LOD and style through ConversionString,
                                // with an empty category.
                                DownloadModel model = new DownloadModel(strPro[0], ConversionString.GetLodValue(strPro[1]), ConversionString.GetStyleValue(strPro[2]), "");
                                model.ExactMatch = exactMatch;
                                returnList.ListID.Add(model);
                            }
                            break;
                        case 2:
                            {
                                // This default instance is replaced in both branches below.
                                DownloadModel model = new DownloadModel();
                                if (ConversionString.IsLodValue(strPro[1]))
                                {
                                    model = new DownloadModel(strPro[0], ConversionString.GetLodValue(strPro[1]), ResStyle.NONE, "");
                                }
                                else
                                {
                                    model = new DownloadModel(strPro[0], LODValue.LOD0, ConversionString.GetStyleValue(strPro[1]), "");
                                }
                                model.ExactMatch = exactMatch;
                                returnList.ListID.Add(model);
                            }
                            break;
                        case 1:
                            {
                                // A bare id defaults to LOD0 and ResStyle.NONE.
                                DownloadModel model = new DownloadModel(strPro[0], LODValue.LOD0, ResStyle.NONE, "");
                                model.ExactMatch = exactMatch;
                                returnList.ListID.Add(model);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// A resource counts as combined when some key contains "config" and some key contains the
        /// fixed Unity 2017 package tag. Other Unity versions never count as combined.
        /// </summary>
        private bool IsCombineRes(Dictionary<string, DownloadBody.Tech_infoItem> tech_info)
        {
            // The two counters only mark presence. Example: keys "config" and
            // "android_LOD0_U3D2017.4.5f1" give true, while "config" alongside keys for another
            // Unity version gives false.
            bool result = false;
            int xmlCount = 0;
            int u3dCount = 0;
            foreach (KeyValuePair<string, DownloadBody.Tech_infoItem> p in tech_info)
            {
                // Contains matches both "config" and "config_<style>".
                if (p.Key.Contains("config"))
                {
                    xmlCount = 1;
                }
                // The tag is matched anywhere in the key, so platform keys and package keys both
                // count.
                if (p.Key.Contains("_U3D2017.4.5f1"))
                {
                    u3dCount = 1;
                }
            }
            if (xmlCount > 0 && u3dCount > 0)
            {
                result = true;
            }
            return result;
        }

        //判断本地是否存在logo
        private bool IsLocalLogoExist(LogoModel model, out string localPath)
        {
            // Asks the cache for the path that matches the model, then checks that the file is
            // still on disk.
            localPath = _cacheMgr.FindLogoPathByModel(model);
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                return true;
            }
            return false;
        }

        //判断本地是否存在logo
        private bool LocalLogoExists(LogoCacheData data, out string localPath)
        {
            // Works from an already found record. No record, or an empty LogoPath, means not
            // local. Otherwise the stored path is resolved through LogoFilePath before the disk
            // check.
            if (data == null || string.IsNullOrEmpty(data.LogoPath))
            {
                localPath = "";
                return false;
            }
            localPath = _cacheMgr.LogoFilePath(data.LogoPath);
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                return true;
            }
            return false;
        }

        //判断本地是否存在指定的资源文件
        private bool IsLocalFileExist(string resourceId, string category, string platform, LODValue lod, out string localPath, ResStyle resStyle = ResStyle.NONE)
        {
            // An empty category or platform falls back to the defaults: category NONE, and a
            // platform taken from the runtime, with Windows for anything not listed.
            if (string.IsNullOrEmpty(category))
            {
                category = GetDefaultCategory().ToString();
            }
            if (string.IsNullOrEmpty(platform) || platform == Platform.NONE.ToString())
            {
                platform = GetDefaultPlatform().ToString();
            }
            // The lookup here never uses exact matching and passes no version.
            localPath = _cacheMgr.GetFilePathByResourceId(resourceId, category, platform, "", lod, resStyle, false);
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                return true;
            }
            return false;
        }

        //判断本地是否存在指定的资源文件
        private bool IsLocalFileExists(FileCacheData cacheData, out string localPath)
        {
            if (cacheData == null)
            {
                localPath = "";
                return false;
            }
            // The path comes from the record itself through GetFilePath, and the file must also
            // exist. A record whose file was removed counts as missing.
            localPath = _cacheMgr.GetFilePath(cacheData);
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath))
            {
                return true;
            }
            return false;
        }

        private FileCategory GetDefaultCategory()
        {
            // Always NONE. It is used as the category whenever a caller passes an empty one.
            return FileCategory.NONE;
        }

        /// <summary>
        /// 根据运行平台获取对应的分类配置
        /// </summary>
        /// <returns></returns>
        private Platform GetDefaultPlatform()
        {
            // Anything not listed maps to WINDOWS, while GetResTechItemInfo uses the key prefix
            // "pc" for the same platforms.
            if (Application.platform == RuntimePlatform.Android)
            {
                return Platform.ANDROID;
            }
            if (Application.platform == RuntimePlatform.PS4)
            {
                return Platform.PS4;
            }
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return Platform.IOS;
            }
            return Platform.WINDOWS;
        }

        /// <summary>
        /// 获取本地文件名称
        /// </summary>
        /// <param name="localPath"></param>
        /// <returns></returns>
        private string GetFileName(string localPath)
        {
            if (string.IsNullOrEmpty(localPath))
            {
                return "";
            }
            try
            {
                // FileInfo.Name gives the last path segment, so "dir/sub/a.bin" gives "a.bin". A
                // path FileInfo rejects returns an empty string, and the saved record would then
                // hold only the folder prefix.
                string path = new FileInfo(localPath).Name;
                return path;
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// \endcond


        public void IsResExist(BasicModel modelInfo, CheckResExistFinish finished)
        {
            // The root file is checked on disk first, with no network request. If it is missing,
            // the answer is false at once.
            if (!File.Exists(GetFilePathByResourceId(modelInfo.ResourceId, modelInfo.Category, modelInfo.Platform, modelInfo.Version, modelInfo.Lod, modelInfo.resStyle, modelInfo.ExactMatch)))
            {
                finished(false);
                return;
            }

            List<DownloadModel> listModelInfo = new List<DownloadModel>();
            // The dependency walk starts from a new model built from modelInfo's id, LOD, style
            // and category, and it keeps modelInfo's ExactMatch.
            DownloadModel newModel = new DownloadModel(modelInfo.ResourceId, modelInfo.Lod, modelInfo.resStyle, modelInfo.Category);
            newModel.ExactMatch = modelInfo.ExactMatch;

            // The visited map and the pending list must be fresh for each top-level call. The
            // GetLinkGuids completion test depends on listModelInfo starting empty.
            Dictionary<string, bool> isCheck = new Dictionary<string, bool>();

            GetLinkGuids(newModel, (GetListfinish) =>
            {
                if (GetListfinish != null)
                {
                    // Only the final call, after every subtree has reported, goes on to check the
                    // files.
                    if (listModelInfo.Count == 0)
                    {
                        isCheck.Clear();
                        isCheck = null;
                        // With no dependencies, the root file alone decides, and it was found
                        // above.
                        if (GetListfinish.Count == 0)
                        {
                            finished(true);
                            return;
                        }
                        // This local bool shadows the method name, so the check below calls
                        // this.IsGuid.
                        bool IsGuid = true;
                        for (int i = 0; i < GetListfinish.Count; i++)
                        {
                            if (!this.IsGuid(GetListfinish[i].ResourceId))
                            {
                                IsGuid = false;
                            }
                        }
                        if (!IsGuid)
                        {
                            for (int i = 0; i < GetListfinish.Count; i++)
                            {
                                // Any malformed dependency id fails the whole check, and the info
                                // entries of all dependencies are dropped.
                                NetResInfoMgr.Instance.DeleteNetInfo(GetListfinish[i].ResourceId);
                            }
                            finished(false);
                            return;
                        }
                        if (GetListfinish.Count > 0)
                        {
                            // CheckNum and isExit are shared by all reply callbacks of this check.
                            int CheckNum = 0;
                            bool isExit = true;  //是否都已经存在
                            for (int i = 0; i < GetListfinish.Count; i++)
                            {
                                DownloadModel prmodel = GetListfinish[i];

                                _downloadMgr._downloadApi.GetDownloadInfo(prmodel.ResourceId, (checkDataInfo, checkError) =>
                                {
                                    CheckNum++;
                                    // A failed lookup marks the set as incomplete but still checks
                                    // the local file, so the reply counter always reaches the
                                    // total.
                                    if (checkDataInfo == null || checkDataInfo.life_cycle == null || !string.IsNullOrEmpty(checkError))
                                    {
                                        MyDebug.Log("网络异常", LogType.WARRNING);
                                        isExit = false;
                                    }
                                    if (checkDataInfo != null && checkDataInfo.tech_info != null && IsCombineRes(checkDataInfo.tech_info))
                                    {
                                        string localxml = "";
                                        FileCacheData cacheDataxml = _cacheMgr.FindFileCacheByResourceId(prmodel.ResourceId, FileCategory.CONFIG_FILE.ToString(), "", "", prmodel.Lod, prmodel.resStyle, true);
                                        bool isLocalxmlExist = IsLocalFileExists(cacheDataxml, out localxml);
                                        if (!isLocalxmlExist)
                                        {
                                            MyDebug.Log("预下载的列表资源中本地xml资源有缺失", LogType.WARRNING);
                                            isExit = false;
                                        }
                                        prmodel.ExactMatch = true;
                                    }
                                    // A combined dependency is checked with ExactMatch, so its
                                    // main file and its config file are both required.
                                    if (!File.Exists(GetFilePathByResourceId(prmodel.ResourceId, prmodel.VrLifeCategory, "", "", prmodel.Lod, prmodel.resStyle, prmodel.ExactMatch)))
                                    {
                                        isExit = false;
                                    }
                                    NetResInfoMgr.Instance.DeleteNetInfo(prmodel.ResourceId);
                                    // The answer is sent once the last reply arrives. Any missing
                                    // file or failed lookup among the dependencies gives false.
                                    if (CheckNum == GetListfinish.Count)
                                    {
                                        finished(isExit);
                                        CheckNum = 0;
                                    }
                                });
                            }
                        }

                    }
                }
            }, listModelInfo, isCheck);

        }


        /// <summary>
        /// Reports true when the root's cached version differs from the remote one, or when any
        /// dependency is missing locally or out of date. Network failures and missing local roots
        /// report false.
        /// </summary>
        public void CheckResNeedUpdate(BasicModel resModel, CheckResExistFinish infoData)
        {
            // A malformed id reports false rather than an error.
            if (!IsGuid(resModel.ResourceId))
            {
                MyDebug.Log("资源ID格式有误，不用更新", LogType.WARRNING);
                infoData(false);
                return;
            }
            // Only a root that is cached on disk and was downloaded rather than imported goes on
            // to the version check. Both other cases answer false.
            FileCacheData cacheData = _cacheMgr.FindFileCacheByResourceId(resModel.ResourceId, resModel.Category, "", "", resModel.Lod, resModel.resStyle, resModel.ExactMatch);
            string fileapath = "";
            if (!IsLocalFileExists(cacheData, out fileapath))
            {
                MyDebug.Log("本地无此资源，不用更新", LogType.WARRNING);
                infoData(false);
                return;
            }
            if (cacheData.IsLocal)
            {
                MyDebug.Log("此资源是本地导入缓存的资源,不需要检查", LogType.WARRNING);
                infoData(false);
                return;
            }

            _downloadMgr._downloadApi.GetDownloadInfo(resModel.ResourceId, (info, error) =>
            {
                if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                {
                    MyDebug.Log("网络异常", LogType.WARRNING);
                    infoData(false);
                    return;
                }
                //判断主要Id的GUID
                bool isNeedUpdate = (cacheData.Version == info.life_cycle.last_update) ? false : true;
                // The versions are compared as strings, so any difference counts. Example: cached
                // "A" against remote "B" reports true without looking at dependencies.
                if (isNeedUpdate)
                {
                    infoData(isNeedUpdate);
                    return;
                }
                // Dependencies are walked only after the root has been confirmed current.
                List<DownloadModel> listModelInfo = new List<DownloadModel>();
                DownloadModel newModel = new DownloadModel(resModel.ResourceId, resModel.Lod, resModel.resStyle, resModel.Category);
                newModel.ExactMatch = resModel.ExactMatch;
                Dictionary<string, bool> isCheck = new Dictionary<string, bool>();

                GetLinkGuids(newModel, (GetListfinish) =>
                {
                    if (GetListfinish != null)
                    {
                        if (listModelInfo.Count == 0)
                        {
                            isCheck.Clear();
                            isCheck = null;
                            if (GetListfinish.Count == 0)
                            {
                                // A current root with no dependencies needs no update.
                                infoData(false);
                                return;
                            }
                            bool IsGuid = true;
                            for (int i = 0; i < GetListfinish.Count; i++)
                            {
                                if (!this.IsGuid(GetListfinish[i].ResourceId))
                                {
                                    IsGuid = false;
                                }
                            }
                            if (!IsGuid)
                            {
                                for (int i = 0; i < GetListfinish.Count; i++)
                                {
                                    NetResInfoMgr.Instance.DeleteNetInfo(GetListfinish[i].ResourceId);
                                }
                                infoData(false);
                                return;
                            }
                            if (GetListfinish.Count > 0)
                            {
                                int CheckCount = 0;
                                bool netFailed = false;
                                // isNeedUpdate is reset here, although it is already false, since
                                // the root check returned otherwise.
                                isNeedUpdate = false;
                                for (int i = 0; i < GetListfinish.Count; i++)
                                {
                                    DownloadModel model = GetListfinish[i];

                                    _downloadMgr._downloadApi.GetDownloadInfo(model.ResourceId, (checkDataInfo, checkError) =>
                                    {

                                        if (checkDataInfo == null || checkDataInfo.life_cycle == null || !string.IsNullOrEmpty(checkError))
                                        {
                                            MyDebug.Log("网络异常", LogType.WARRNING);
                                            // A dependency lookup that fails makes the final
                                            // report false once every reply is in.
                                            netFailed = true;
                                            NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                                            CheckCount++;
                                            if (CheckCount == GetListfinish.Count)
                                            {
                                                infoData(false);
                                            }
                                            return;
                                        }
                                        // A combined dependency also needs its config file to be
                                        // present and current. The main file is then looked up
                                        // with exact matching.
                                        if (IsCombineRes(checkDataInfo.tech_info))
                                        {
                                            string localxml = "";
                                            FileCacheData cacheDataxml = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, FileCategory.CONFIG_FILE.ToString(), "", "", model.Lod, model.resStyle, true);
                                            bool isLocalxmlExist = IsLocalFileExists(cacheDataxml, out localxml);
                                            if (!isLocalxmlExist)
                                            {
                                                MyDebug.Log("预下载的列表资源中本地资源xml有缺失", LogType.WARRNING);
                                                isNeedUpdate = true;
                                            }
                                            else
                                            {
                                                if (cacheDataxml.Version != checkDataInfo.life_cycle.last_update)
                                                {
                                                    isNeedUpdate = true;
                                                }
                                            }

                                            model.ExactMatch = true;
                                        }
                                        FileCacheData cacheData1 = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
                                        bool isLoalExists = IsLocalFileExists(cacheData1, out fileapath);
                                        if (!isLoalExists)
                                        {
                                            MyDebug.Log("预下载的列表资源中本地资源有缺失", LogType.WARRNING);
                                            // A missing dependency marks the set as needing an
                                            // update. The report waits for the other replies.
                                            isNeedUpdate = true;
                                        }
                                        else
                                        {
                                            if (cacheData1.Version != checkDataInfo.life_cycle.last_update)
                                            {
                                                isNeedUpdate = true;
                                            }
                                        }
                                        NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                                        CheckCount++;
                                        if (CheckCount == GetListfinish.Count)
                                        {
                                            // Example: three dependencies, one out of date and
                                            // none failing, report true. If any lookup failed, the
                                            // answer is false whatever the others found.
                                            infoData(isNeedUpdate && !netFailed);
                                        }
                                    });
                                }
                            }
                        }
                    }
                }, listModelInfo, isCheck);
            });

        }

        /// <summary>
        /// Registers the task with the queue before resolving dependencies, so the task id is
        /// returned at once. Completion and progress arrive later through the callbacks.
        /// </summary>
        public string PreDownLoad(string taskID, DownloadModel model, GetListFilesFinished finished, Action<ProgressData> progressAction)
        {
            // A null or badly formed model reports failure and zero progress right away and
            // returns an empty task id.
            if (model == null || !IsGuid(model.ResourceId))
            {
                MyDebug.Log("资源ID格式有误", LogType.WARRNING);
                if (finished != null)
                {
                    finished(false);
                }
                if (progressAction != null)
                {
                    ProgressData pro = new ProgressData();
                    pro.downloadedBytes = 0;
                    pro.totalDownloadedBytes = 0;
                    pro.progress = 0;
                    progressAction(pro);
                }
                return "";
            }
            // listResTasks is kept and extended later with dependency tasks, so the same list
            // object backs taskItem.ResTasks.
            List<ResDownloadTask> listResTasks = new List<ResDownloadTask>();
            // The root task uses model.Id as its id and type FILE. Dependency tasks are added
            // later with type PreFile.
            ResDownloadTask mainTask = new ResDownloadTask(model.Id);
            mainTask.ResParamenterGet.resType = ResType.FILE;
            mainTask.ResParamenterGet.fileModel = model;
            listResTasks.Add(mainTask);
            TaskItem taskItem = new TaskItem(taskID);
            taskItem.ResTasks = listResTasks;
            taskItem.GetProgress.InterfaceTypeGet = InterFaceType.PreDownLoad;
            taskItem.GetProgress.PreProgressAction = progressAction;
            DownloadQueueMgr.Instance.AddDownLoadTask(taskID, taskItem);
            List<DownloadModel> listModel = new List<DownloadModel>();
            // A fresh pending list and visited map are made for this walk. GetLinkGuids fills
            // listModel and empties it again as subtrees finish.
            Dictionary<string, bool> isCheck = new Dictionary<string, bool>();
            GetLinkGuids(model, (GetListfinish) =>
            {
                if (GetListfinish == null)
                {
                    MyDebug.Log("解析依赖出错（可能原因:资源依赖的信息格式不对！）", LogType.WARRNING);
                    finished(false);
                    if (progressAction != null)
                    {
                        progressAction(new ProgressData());
                    }
                    return;
                }
                // GetLinkGuids fires once per finished subtree. Only the call made after every
                // pending dependency has been removed (listModel empty) carries the full list;
                // earlier partial calls return here.
                if (listModel.Count != 0)
                {
                    return;
                }
                // Nulling the dictionary drops this method's reference only. The recursion still
                // holds its own reference, which matters if a late callback arrives.
                isCheck.Clear();
                isCheck = null;
                // Any malformed dependency id aborts the pre-download before sizing, with
                // finished(false) and an empty progress report.
                bool allGuid = true;
                for (int i = 0; i < GetListfinish.Count; i++)
                {
                    if (!IsGuid(GetListfinish[i].ResourceId))
                    {
                        allGuid = false;
                    }
                }
                if (!allGuid)
                {
                    for (int i = 0; i < GetListfinish.Count; i++)
                    {
                        NetResInfoMgr.Instance.DeleteNetInfo(GetListfinish[i].ResourceId);
                    }
                    if (finished != null)
                    {
                        finished(false);
                    }
                    if (progressAction != null)
                    {
                        progressAction(new ProgressData());
                    }
                    return;
                }
                //去掉依赖列表中的自身
                for (int i = 0; i < GetListfinish.Count; i++)
                {
                    DownloadModel linkModel = GetListfinish[i];
                    // Without ExactMatch, self-identity ignores category. With ExactMatch,
                    // VrLifeCategory must also match before the entry is treated as the model
                    // itself.
                    if (!model.ExactMatch)
                    {
                        if (linkModel.ResourceId == model.ResourceId && linkModel.Lod == model.Lod && linkModel.resStyle == model.resStyle)
                        {
                            GetListfinish.Remove(linkModel);
                        }
                    }
                    else if (linkModel.ResourceId == model.ResourceId && linkModel.Lod == model.Lod && linkModel.resStyle == model.resStyle && linkModel.VrLifeCategory == model.VrLifeCategory)
                    {
                        GetListfinish.Remove(linkModel);
                    }
                }
                // A copy is used for sizing so that GetListfinish keeps only the dependencies.
                List<DownloadModel> allModels = new List<DownloadModel>();
                for (int i = 0; i < GetListfinish.Count; i++)
                {
                    allModels.Add(GetListfinish[i]);
                }
                // The root model is added last so the total byte count covers the main resource
                // and all of its dependencies.
                allModels.Add(model);
                // bPreDownLoad is true, so a single failed lookup or a missing download link
                // aborts the whole pre-download through finished(false).
                GetTotalBytes(allModels, (result) =>
                {
                    if (result == null || !result.isSuccess)
                    {
                        if (finished != null)
                        {
                            for (int i = 0; i < GetListfinish.Count; i++)
                            {
                                NetResInfoMgr.Instance.DeleteNetInfo(GetListfinish[i].ResourceId);
                            }
                            MyDebug.Log("获取下载总字节数出现错误", LogType.WARRNING);
                            finished(false);
                        }
                        if (progressAction != null)
                        {
                            progressAction(new ProgressData());
                        }
                        return;
                    }
                    // The combined total of the root and its dependencies is stored for taskID
                    // before any download starts.
                    DownloadQueueMgr.Instance.UpdateBatchProgressBytes(taskID, result.bytes);
                    // The main resource is fetched first. Dependencies are registered as tasks and
                    // fetched only after the main resource succeeds.
                    GetAssetFile(taskID, model.Id, model, (infoData) =>
                    {
                        // The root runs as PreDownLoadOne, which matches none of GetAssetFile's
                        // PreDownLoad, BatchDownLoad or SingleDownLoad branches, so no per-model
                        // size is recorded and no config file is fetched for it.
                        // bPreDownUseReturnRes is passed as isAlwaysDown.
                        if (!string.IsNullOrEmpty(infoData.Error))
                        {
                            MyDebug.Log("传入的GUID（本身下载）就出现错误：" + infoData.Error, LogType.WARRNING);
                            if (finished != null)
                            {
                                finished(false);
                            }
                            // An interrupted task keeps its progress callback quiet, so a stopped
                            // pre-download does not report a reset progress of zero.
                            if (infoData.Error != "下载任务中断" && progressAction != null)
                            {
                                progressAction(new ProgressData());
                            }
                            return;
                        }
                        // With no dependencies, the root alone completes the task. The full
                        // progress report sits inside the finished check, so it is sent only when
                        // finished is given.
                        if (GetListfinish.Count == 0)
                        {
                            if (finished != null)
                            {
                                finished(true);
                                if (progressAction != null)
                                {
                                    ProgressData pro = new ProgressData();
                                    pro.downloadedBytes = result.bytes;
                                    pro.totalDownloadedBytes = result.bytes;
                                    pro.progress = 1;
                                    progressAction(pro);
                                }
                            }
                            return;
                        }
                        // Shared with the dependency result callback below. Any item with an error
                        // clears it.
                        bool SuccessDownLoad = true;
                        for (int i = 0; i < GetListfinish.Count; i++)
                        {
                            // Each dependency gets a fresh task id. This overwrites the Id in the
                            // dependency model itself, so the stored ResDownloadTask and the later
                            // GetAssetFiles call share that id.
                            string newId = Guid.NewGuid().ToString();
                            GetListfinish[i].Id = newId;
                            ResDownloadTask linkTask = new ResDownloadTask(newId);
                            linkTask.ResParamenterGet.resType = ResType.PreFile;
                            linkTask.ResParamenterGet.fileModel = GetListfinish[i];
                            listResTasks.Add(linkTask);
                        }
                        taskItem.ResTasks = listResTasks;
                        // The task item is refreshed before the dependency downloads start, so a
                        // resume through TaskDownLoadContinue sees the dependency tasks as well.
                        DownloadQueueMgr.Instance.UpdateDownloadTasks(taskID, taskItem);
                        // Dependencies are fetched on the pre-download path, which skips the batch
                        // byte counting. Bytes were already recorded from the combined total
                        // above.
                        GetAssetFiles(taskID, GetListfinish, (listInfos) =>
                        {
                            // Each dependency result is inspected. Errors are logged per resource
                            // and turn the overall result false.
                            if (listInfos.Count > 0)
                            {
                                for (int i = 0; i < listInfos.Count; i++)
                                {
                                    if (!string.IsNullOrEmpty(listInfos[i].Error))
                                    {
                                        MyDebug.Log("预下载依赖的GUID：" + listInfos[i].ResourceId + "。下载中错误的信息为：" + listInfos[i].Error, LogType.WARRNING);
                                        SuccessDownLoad = false;
                                    }
                                }
                            }
                            // The final progress reports the precomputed total as fully
                            // downloaded. Example: a root of 3 MB plus dependencies of 2 MB gives
                            // downloadedBytes = totalDownloadedBytes = 5 MB and progress = 1.
                            if (SuccessDownLoad && progressAction != null)
                            {
                                ProgressData pro = new ProgressData();
                                pro.downloadedBytes = result.bytes;
                                pro.totalDownloadedBytes = result.bytes;
                                pro.progress = 1;
                                progressAction(pro);
                            }
                            // finished gets the overall result after the optional full progress
                            // report.
                            finished(SuccessDownLoad);
                        }, model.bPreDownUseReturnRes, true, false);
                    }, model.bPreDownUseReturnRes, true, InterFaceType.PreDownLoadOne);
                }, true);
            }, listModel, isCheck);
            // The given taskID is returned unchanged while the work continues in callbacks.
            return taskID;
        }

        /// <summary>
        /// Deletes the root cache entry right away, then the dependencies once their info replies
        /// arrive. The result is true once every reply is in, even if some single deletions failed.
        /// A failed root deletion shows only when there are no dependencies.
        /// </summary>
        public void DelPreDownloadCache(BasicModel modelInfo, Action<bool> finished)
        {
            if (modelInfo == null || !IsGuid(modelInfo.ResourceId))
            {
                MyDebug.Log("传入参数不合法", LogType.WARRNING);
                if (finished != null)
                {
                    finished(false);
                }
                return;
            }
            // The root record is deleted synchronously before the dependency walk starts.
            bool isSuccess = DelFileCachePrivate(modelInfo);
            List<DownloadModel> listModelInfo = new List<DownloadModel>();
            DownloadModel newModel = new DownloadModel(modelInfo.ResourceId, modelInfo.Lod, modelInfo.resStyle, modelInfo.Category);
            newModel.ExactMatch = modelInfo.ExactMatch;
            Dictionary<string, bool> isCheck = new Dictionary<string, bool>();
            GetLinkGuids(newModel, (callBack) =>
            {
                // Only the final callback, with no pending dependencies, performs the deletions.
                if (callBack != null && listModelInfo.Count == 0)
                {
                    isCheck.Clear();
                    isCheck = null;
                    if (callBack.Count == 0)
                    {
                        finished(isSuccess);
                        return;
                    }
                    int CheckNum = 0;
                    for (int i = 0; i < callBack.Count; i++)
                    {
                        DownloadModel prmodel = callBack[i];
                        // Each dependency's info is fetched only to tell whether it is combined. A
                        // failed request is logged and the plain deletion still runs.
                        _downloadMgr._downloadApi.GetDownloadInfo(prmodel.ResourceId, (checkDataInfo, checkError) =>
                        {
                            CheckNum++;
                            if (checkDataInfo == null || checkDataInfo.life_cycle == null || !string.IsNullOrEmpty(checkError))
                            {
                                MyDebug.Log("网络异常", LogType.WARRNING);
                            }
                            // For a combined dependency, the config entry is deleted first, then
                            // the main file with exact matching.
                            if (checkDataInfo != null && checkDataInfo.tech_info != null && IsCombineRes(checkDataInfo.tech_info))
                            {
                                BasicModel xmlModel = new BasicModel(prmodel.ResourceId, prmodel.Lod, prmodel.resStyle, FileCategory.CONFIG_FILE, true);
                                DelFileCachePrivate(xmlModel);
                                prmodel.ExactMatch = true;
                            }
                            // The deletion model carries the dependency's category and, for
                            // combined resources, exact matching.
                            BasicModel delModel = new BasicModel(prmodel.ResourceId, prmodel.Lod, prmodel.resStyle, prmodel.VrLifeCategory);
                            delModel.ExactMatch = prmodel.ExactMatch;
                            DelFileCachePrivate(delModel);
                            NetResInfoMgr.Instance.DeleteNetInfo(prmodel.ResourceId);
                            if (CheckNum == callBack.Count)
                            {
                                finished(true);
                                CheckNum = 0;
                            }
                        });
                    }
                }
            }, listModelInfo, isCheck);
        }

        /// <summary>
        /// Reports one SingleModelSize per model, in reply order rather than input order. A failed
        /// item adds 0 bytes and sets the shared error text. An empty list never calls back.
        /// </summary>
        public void GetFilesTotalSize(List<DownloadModel> listModels, GetFileBytesFinished callBack)
        {
            double totalBytes = 0;
            List<SingleModelSize> listSizes = new List<SingleModelSize>();
            bool isSuccess = true;
            for (int i = 0; i < listModels.Count; i++)
            {
                DownloadModel model = listModels[i];
                _downloadMgr._downloadApi.GetDownloadInfo(model.ResourceId, (info, error) =>
                {
                    if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                    {
                        MyDebug.Log("网络请求异常（可能原因：传入的GUID在NDR上找不到或者网络连接有问题::" + model.ResourceId, LogType.ERROR);
                        string netError = "网络请求异常（可能原因：传入的GUID在NDR上找不到或者网络连接有问题";
                        listSizes.Add(new SingleModelSize(model.ResourceId, 0, netError));
                        isSuccess = false;
                    }
                    else
                    {
                        DownloadBody.Tech_infoItem techItem = GetResTechItemInfo(info.tech_info, model.VrLifeCategory, model.Lod, model.resStyle, model.ExactMatch);
                        if (techItem == null || string.IsNullOrEmpty(techItem.location))
                        {
                            isSuccess = false;
                            string linkError = "传入的参数找不到对应的下载链接";
                            listSizes.Add(new SingleModelSize(model.ResourceId, 0, linkError));
                        }
                        else
                        {
                            listSizes.Add(new SingleModelSize(model.ResourceId, techItem.size, ""));
                            totalBytes += techItem.size;
                        }
                    }
                    // Completion is counted by collected entries, one per reply. Example: a 2 MB
                    // model and a failed lookup give a total of 2 MB, two entries and the batch
                    // error text.
                    if (listModels.Count == listSizes.Count)
                    {
                        string totalError = "";
                        if (!isSuccess)
                        {
                            totalError = "此批次请求总字节数有问题，具体请查看每个资源情况";
                        }
                        FilesByteSize sizes = new FilesByteSize(totalBytes, totalError, listSizes);
                        if (callBack != null)
                        {
                            callBack(sizes);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Resumes a stored task by restarting every sub-task. Progress goes to the pre-download
        /// callback. Once every sub-task has reported, the task is marked Success or Failed.
        /// </summary>
        public void TaskDownLoadContinue(TaskItem taskItem, GetDataFinished finished, Action<ProgressData> callbask)
        {
            // Sub-tasks are read from the stored item, and each one's resType selects its resume
            // path below.
            List<ResDownloadTask> listTasks = taskItem.ResTasks;
            // An empty task list reports the stored progress and a status note but does not
            // return. With no sub-tasks, checkAllBack never fires, so the task state is left
            // unchanged.
            if (listTasks.Count == 0)
            {
                ProgressData pro = new ProgressData();
                pro.progress = taskItem.GetProgress.DataBytes.progress;
                if (callbask != null)
                {
                    callbask(pro);
                }
                ContinueDatas startDatas = new ContinueDatas();
                startDatas.Error = "此时为启动状态";
                if (finished != null)
                {
                    finished(startDatas);
                }
            }
            // The given callback becomes the pre-download progress action, and the single and
            // batch progress callbacks are cleared before any sub-task restarts.
            taskItem.GetProgress.PreProgressAction = callbask;
            taskItem.GetProgress.SingledownLoadProgress = null;
            taskItem.GetProgress.BatchDownLoadProgress = null;
            ContinueDatas datasCallback = new ContinueDatas();
            datasCallback.Error = "";
            // Counts successful FILE and LOGO results for count-based progress.
            int successCount = 0;

            //所有任务都返回后，更新任务状态并回调
            Action checkAllBack = () =>
            {
                // Completion compares the result count with the task count. A null result is never
                // added, so that task count is never reached and finished is never called.
                if (datasCallback.DataInfos.Count == listTasks.Count)
                {
                    // Any result with an error marks the task Failded and sets the batch error
                    // text. Otherwise the task is marked Success.
                    bool allSuccess = true;
                    for (int j = 0; j < listTasks.Count; j++)
                    {
                        if (!string.IsNullOrEmpty(datasCallback.DataInfos[j].ErrorMsg))
                        {
                            datasCallback.Error = "继续下载结果有错误";
                            allSuccess = false;
                            break;
                        }
                    }
                    if (allSuccess)
                    {
                        DownloadQueueMgr.Instance.ChangeTaskState(taskItem.TaskID, ResDownloadStatus.Success, true, taskItem);
                    }
                    else
                    {
                        DownloadQueueMgr.Instance.ChangeTaskState(taskItem.TaskID, ResDownloadStatus.Failded, false, taskItem);
                    }
                    if (finished != null)
                    {
                        finished(datasCallback);
                    }
                }
            };
            //统计成功个数，批量下载且未统计字节数时按个数更新进度
            Action<DataInfo> countSuccess = (data) =>
            {
                if (string.IsNullOrEmpty(data.ErrorMsg))
                {
                    successCount++;
                }
                // Count-based progress applies only to batch tasks whose byte total is 0. Example:
                // 2 of 5 succeeded gives a 2/5 update.
                if (taskItem.GetProgress.InterfaceTypeGet == InterFaceType.BatchDownLoad && taskItem.GetProgress.DataBytes.totalDownloadedBytes == 0)
                {
                    DownloadQueueMgr.Instance.UpdateBatchProgressBySpecial(taskItem.TaskID, successCount, listTasks.Count, taskItem);
                }
            };

            for (int i = 0; i < listTasks.Count; i++)
            {
                ResDownloadTask task = listTasks[i];
                switch (task.ResParamenterGet.resType)
                {
                    // Dependency (PreFile) results are not counted as successes, so count-based
                    // batch progress reflects only the main files and logos.
                    case ResType.PreFile:
                        ContinueGetAssetFile(taskItem.TaskID, task.ResParamenterGet.fileModel, ResType.PreFile, (data) =>
                        {
                            if (data != null)
                            {
                                datasCallback.DataInfos.Add(data);
                            }
                            checkAllBack();
                        });
                        break;
                    case ResType.FILE:
                        ContinueGetAssetFile(taskItem.TaskID, task.ResParamenterGet.fileModel, ResType.FILE, (data) =>
                        {
                            if (data != null)
                            {
                                datasCallback.DataInfos.Add(data);
                            }
                            countSuccess(data);
                            checkAllBack();
                        });
                        break;
                    case ResType.LOGO:
                        // The logo request is rebuilt from the stored model, with the task id and
                        // the sub-task's own ID.
                        DownLoadLogoData logoData = new DownLoadLogoData(task.ResParamenterGet.logoModel, taskItem.TaskID);
                        logoData.Id = task.ID;
                        ContinueGetLogoFile(logoData, (data) =>
                        {
                            if (data != null)
                            {
                                datasCallback.DataInfos.Add(data);
                            }
                            countSuccess(data);
                            checkAllBack();
                        });
                        break;
                    case ResType.URL:
                        // URL tasks go through GetFileByUrl under the sub-task's ID with no
                        // progress callback, so any cached copy is reused. The DownloadData result
                        // is converted into a DataInfo.
                        GetFileByUrl(taskItem.TaskID, task.ID, task.ResParamenterGet.Url, (data) =>
                        {
                            if (data != null)
                            {
                                datasCallback.DataInfos.Add(new DataInfo(data.ResourceId, data.LocalPath, data.Error));
                            }
                            checkAllBack();
                        }, true, true, ResStyle.NONE, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Resume version of GetAssetFile. With an up-to-date network reply, any local copy is used
        /// without comparing versions. Otherwise the file is downloaded under the model's own Id.
        /// </summary>
        private void ContinueGetAssetFile(string taskID, DownloadModel model, ResType resType, GetInfoFinish finish)
        {
            // One DataInfo is filled in and passed to finish on whichever path ends the call.
            DataInfo callbackData = new DataInfo();
            string errorMsg = "";
            // Uses the same validation as GetAssetFile. The reply carries ParameterError and empty
            // ids.
            if (model == null || string.IsNullOrEmpty(model.ResourceId))
            {
                errorMsg = "资源GUID为空";
                MyDebug.Log(errorMsg, LogType.WARRNING);
            }
            else if (!IsGuid(model.ResourceId))
            {
                errorMsg = "传入的GUID不符合规范";
                MyDebug.Log(errorMsg, LogType.WARRNING);
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                callbackData.ResourceID = "";
                callbackData.LocalPath = "";
                callbackData.ErrorMsg = errorMsg;
                callbackData.ErrorCode = ResFactoryErrorCode.ParameterError;
                callbackData.Id = "";
                if (finish != null)
                {
                    finish(callbackData);
                }
                return;
            }
            FileCacheData cacheData = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch);
            string fileapath = "";
            bool isLoalExits = IsLocalFileExists(cacheData, out fileapath);
            // Unlike GetAssetFile, the info request comes before any local answer, so a network
            // failure reports NetError even when the file is cached.
            _downloadMgr._downloadApi.GetDownloadInfo(model.ResourceId, (info, error) =>
            {
                if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                {
                    NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                    callbackData.ResourceID = model.ResourceId;
                    callbackData.LocalPath = "";
                    callbackData.ErrorMsg = "网络异常";
                    callbackData.ErrorCode = ResFactoryErrorCode.NetError;
                    callbackData.Id = model.Id;
                    if (finish != null)
                    {
                        finish(callbackData);
                    }
                    return;
                }
                if (isLoalExits && cacheData != null)
                {
                    // A FILE task records its size as a single download, and a PreFile task
                    // records it as a pre-download.
                    InterFaceType interfaceType = InterFaceType.SingleDownLoad;
                    if (resType == ResType.PreFile)
                    {
                        interfaceType = InterFaceType.PreDownLoad;
                        if (IsCombineRes(info.tech_info))
                        {
                            //这里需要先缓存下xml文件
                            string tmpCategoy = model.VrLifeCategory;
                            string localxml = "";
                            FileCacheData cacheDataxml = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, FileCategory.CONFIG_FILE.ToString(), "", "", model.Lod, model.resStyle, true);
                            bool isLocalxmlExist = IsLocalFileExists(cacheDataxml, out localxml);
                            // Unlike the first pass, the config is fetched here only when it is
                            // missing, not when its version is out of date.
                            if (cacheDataxml == null || !isLocalxmlExist)
                            {
                                string localCacheFolder = _cacheMgr.GetFileCacheFloder();
                                string id1 = Guid.NewGuid().ToString();
                                // The config download borrows the model with its category switched
                                // to CONFIG_FILE, which is restored right after the call. Its
                                // result is saved under a fresh id and is not awaited.
                                model.VrLifeCategory = FileCategory.CONFIG_FILE.ToString();
                                _downloadMgr.DownloadAssetByGuid(taskID, id1, model, localCacheFolder, (data) =>
                                {
                                    if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                                    {
                                        _cacheMgr.SaveFileCache(id1, model.ResourceId, _cacheMgr.CACHE_FILE_PATH + GetFileName(data.LocalPath), model.Lod, model.resStyle, data.VrLifeCategory, "", data.Version, "");
                                    }
                                }, true);
                            }
                            model.VrLifeCategory = tmpCategoy;
                            model.ExactMatch = true;
                            cacheData = _cacheMgr.FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, true);
                            isLoalExits = IsLocalFileExists(cacheData, out fileapath);
                        }
                    }
                    if (cacheData != null && isLoalExits)
                    {
                        // The size is recorded from the fresh tech_info before the local copy is
                        // returned.
                        UpdatePreDownData(taskID, model, interfaceType, info.tech_info);
                        NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                        callbackData.ResourceID = model.ResourceId;
                        callbackData.LocalPath = fileapath;
                        callbackData.ErrorMsg = "";
                        callbackData.Id = model.Id;
                        if (finish != null)
                        {
                            finish(callbackData);
                        }
                        return;
                    }
                }
                // No local file, or none left after the combined re-lookup, leads to a download
                // under the model's own Id.
                string cacheFolder = _cacheMgr.GetFileCacheFloder();
                _downloadMgr.DownloadAssetByGuid(taskID, model.Id, model, cacheFolder, (data) =>
                {
                    NetResInfoMgr.Instance.DeleteNetInfo(model.ResourceId);
                    if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                    {
                        _cacheMgr.SaveFileCache(model.Id, model.ResourceId, _cacheMgr.CACHE_FILE_PATH + GetFileName(data.LocalPath), model.Lod, model.resStyle, data.VrLifeCategory, "", data.Version, "");
                    }
                    else
                    {
                        // A failed download sets DownLoadError. The download's error text and path
                        // are copied into the reply either way.
                        callbackData.ErrorCode = ResFactoryErrorCode.DownLoadError;
                    }
                    callbackData.ResourceID = model.ResourceId;
                    callbackData.LocalPath = data.LocalPath;
                    callbackData.ErrorMsg = data.Error;
                    callbackData.Id = data.Id;
                    if (finish != null)
                    {
                        finish(callbackData);
                    }
                }, true);
            });
        }

        /// <summary>
        /// Resume version of GetLogoFile. A logo that exists locally is returned without any
        /// network check.
        /// </summary>
        private void ContinueGetLogoFile(DownLoadLogoData logoInfo, GetInfoFinish finish)
        {
            DataInfo callback = new DataInfo();
            string errorMsg = "";
            if (logoInfo == null || string.IsNullOrEmpty(logoInfo.logoModel.ResourceID))
            {
                errorMsg = "资源GUID为空";
                MyDebug.Log(errorMsg, LogType.WARRNING);
            }
            else if (!IsGuid(logoInfo.logoModel.ResourceID))
            {
                errorMsg = "传入的GUID不符合规范";
                MyDebug.Log(errorMsg, LogType.WARRNING);
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                callback.Id = "";
                callback.ResourceID = "";
                callback.LocalPath = "";
                callback.ErrorMsg = errorMsg;
                callback.ErrorCode = ResFactoryErrorCode.ParameterError;
                if (finish != null)
                {
                    finish(callback);
                }
                return;
            }
            string localPath = "";
            LogoCacheData logoCache = _cacheMgr.FindLogoCacheByModel(logoInfo.logoModel);
            // A local logo is returned with the sub-task's Id and no version check.
            if (LocalLogoExists(logoCache, out localPath))
            {
                callback.ErrorMsg = "";
                callback.LocalPath = localPath;
                callback.ResourceID = logoInfo.logoModel.ResourceID;
                callback.Id = logoInfo.Id;
                if (finish != null)
                {
                    finish(callback);
                }
                return;
            }
            // A logo that is not local needs a successful info reply before it is downloaded. A
            // failed reply gives NetError.
            _downloadMgr._downloadApi.GetDownloadInfo(logoInfo.logoModel.ResourceID, (info, error) =>
            {
                if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                {
                    NetResInfoMgr.Instance.DeleteNetInfo(logoInfo.logoModel.ResourceID);
                    callback.ErrorMsg = "网络异常";
                    callback.LocalPath = "";
                    callback.ResourceID = logoInfo.logoModel.ResourceID;
                    callback.ErrorCode = ResFactoryErrorCode.NetError;
                    callback.Id = logoInfo.Id;
                    if (finish != null)
                    {
                        finish(callback);
                    }
                    return;
                }
                // With valid info, the logo is downloaded into the logo folder whatever version
                // the remote reports.
                string localCacheFolder = _cacheMgr.GetLogoCacheFloder();
                _downloadMgr.DownloadLogoByGuid(logoInfo, localCacheFolder, (data) =>
                {
                    NetResInfoMgr.Instance.DeleteNetInfo(logoInfo.logoModel.ResourceID);
                    if (data != null && string.IsNullOrEmpty(data.Error) && !string.IsNullOrEmpty(data.LocalPath))
                    {
                        try
                        {
                            _cacheMgr.SaveLogoCache(data.Id, data.Version, _cacheMgr.CACHE_LOGO_PATH + GetFileName(data.LocalPath), logoInfo.logoModel);
                        }
                        catch (Exception ex)
                        {
                            MyDebug.Log("GetLogoFile Exception:" + ex, LogType.WARRNING);
                        }
                    }
                    else
                    {
                        callback.ErrorCode = ResFactoryErrorCode.DownLoadError;
                    }
                    callback.ErrorMsg = data.Error;
                    callback.LocalPath = data.LocalPath;
                    // The ids in the reply come from the download result, not from logoInfo.
                    callback.ResourceID = data.ResourceId;
                    callback.Id = data.Id;
                    if (finish != null)
                    {
                        finish(callback);
                    }
                }, true);
            });
        }

        /// <summary>
        /// Creates a cache manager when none exists yet, then points it at the new path.
        /// </summary>
        public void ChangeCachePath(string dataPath, string dbName)
        {
            // Only the cache manager is created here. isInit is left as it was, so a first Init
            // afterwards still replaces this manager with one set to Init's own path. Online
            // methods still need Init for the download manager.
            if (_cacheMgr == null)
            {
                _cacheMgr = new FileCacheMgr();
            }
            _cacheMgr.SetInit(dataPath, dbName);
        }

        public string GetCachePath(CachePath type)
        {
            // Types not listed, such as NONE, return an empty string.
            string path = "";
            switch (type)
            {
                case CachePath.File:
                    path = _cacheMgr.GetFileCacheFloder();
                    break;
                case CachePath.LocalFile:
                    path = _cacheMgr.GetLocalFileCacheFloder();
                    break;
                case CachePath.LoGo:
                    path = _cacheMgr.GetLogoCacheFloder();
                    break;
                case CachePath.Other:
                    path = _cacheMgr.GetOtherCacheFloder();
                    break;
                case CachePath.Plugin:
                    path = _cacheMgr.GetPluginCacheFloder();
                    break;
                case CachePath.Temp:
                    path = _cacheMgr.GetTempCacheFloder();
                    break;
            }
            return path;
        }

        public void DeleteCacheWhenStop(List<ResDownloadTask> listResInfo)
        {
            // Each stopped sub-task's cache entry is removed through the matching delete helper,
            // and the helpers' results are ignored. PreFile tasks match no case, so their entries
            // remain.
            for (int i = 0; i < listResInfo.Count; i++)
            {
                switch (listResInfo[i].ResParamenterGet.resType)
                {
                    case ResType.FILE:
                        DelFileCacheByModel(listResInfo[i].ResParamenterGet.fileModel);
                        break;
                    case ResType.LOGO:
                        DelLogoRes(listResInfo[i].ResParamenterGet.logoModel);
                        break;
                    case ResType.URL:
                        DeleFileByUrl(listResInfo[i].ResParamenterGet.Url);
                        break;
                }
            }
        }

        /// <summary>
        /// Downloads are stopped before the cleanup so they do not write into folders being
        /// removed. Clearing LocalFile leaves running downloads alone, since they never write
        /// there.
        /// </summary>
        public void CleanCacheFiles(CachePath type)
        {
            if (type != CachePath.LocalFile)
            {
                _downloadMgr.StopAllDownloadTask();
            }
            _cacheMgr.CleanCacheFiles(type);
        }

        public void CleanCacheDate(CachePath type)
        {
            // Downloads are stopped for every type, including types that match no case below, such
            // as LocalFile and Temp, which then clear nothing.
            _downloadMgr.StopAllDownloadTask();
            switch (type)
            {
                case CachePath.NONE:
                    _cacheMgr.ClearAllCache();
                    break;
                case CachePath.File:
                    _cacheMgr.ClearFileCache();
                    break;
                case CachePath.LoGo:
                    _cacheMgr.ClearLogoCache();
                    break;
                case CachePath.Other:
                    _cacheMgr.ClearOtherCache();
                    break;
                case CachePath.Plugin:
                    _cacheMgr.ClearPluginCache();
                    break;
            }
        }

        public List<string> GetAllCahceTmp()
        {
            List<string> resourceIds = new List<string>();
            foreach (FileCacheData cache in _cacheMgr.GetAllFileCache())
            {
                // Records keyed by a URL, as GetFileByUrl saves them, fail the GUID check and are
                // left out. An id cached under several LODs or categories appears once per record.
                if (IsGuid(cache.ResourceId))
                {
                    resourceIds.Add(cache.ResourceId);
                }
            }
            return resourceIds;
        }

        /// <summary>
        /// The folder is deleted first, then the records are cleared, then the cache path is set up
        /// again so the folder is recreated for later downloads.
        /// </summary>
        public void ClearCacheFile()
        {
            DirectoryInfo cacheDir = new DirectoryInfo(_cacheMgr.GetFileCacheFloder());
            if (cacheDir.Exists)
            {
                // Delete(true) removes the folder together with all its contents.
                cacheDir.Delete(true);
            }
            _cacheMgr.ClearFileCache();
            _cacheMgr.SetCachePath();
        }

        public void CloseCache()
        {
            // Forwards to the cache manager without stopping any downloads.
            _cacheMgr.CloseCache();
        }

        public void RefreshCache()
        {
            _cacheMgr.ReFreshCache();
        }

        /// <summary>
        /// Returns true when no entry shares ResourceId, Lod and resStyle with model, so true means
        /// "not yet present". Lod and style are compared by name, and VrLifeCategory and ExactMatch
        /// are ignored.
        /// </summary>
        private bool CompareMode1(List<DownloadModel> NowModels, DownloadModel model)
        {
            for (int i = 0; i < NowModels.Count; i++)
            {
                if (NowModels[i].ResourceId == model.ResourceId)
                {
                    if (NowModels[i].Lod.ToString() == model.Lod.ToString())
                    {
                        if (NowModels[i].resStyle.ToString() == model.resStyle.ToString())
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Recursively collects the dependency closure of a model. isCheckOver records resource ids
        /// already expanded, so a cycle or a shared dependency is expanded only once.
        /// listTaskModels is a shared pending list: each direct dependency is added before
        /// recursing and removed when its subtree reports back. Callers treat an empty
        /// listTaskModels as "the whole tree has finished".
        /// </summary>
        private void GetLinkGuids(DownloadModel model, GetLinkFinished finished, List<DownloadModel> listTaskModels, Dictionary<string, bool> isCheckOver)
        {
            // Per-node result: this node's direct dependencies plus everything merged from its
            // children. Every report from this node passes this same list object.
            List<DownloadModel> listLinkModels = new List<DownloadModel>();
            _downloadMgr._downloadApi.GetDownloadInfo(model.ResourceId, (info, error) =>
            {
                // On a failed info request the node counts as having no dependencies. A network
                // error therefore looks like an empty dependency tree to callers.
                if (info == null || info.tech_info == null || info.preview_info == null || info.life_cycle == null || !string.IsNullOrEmpty(error))
                {
                    MyDebug.Log("网络请求异常（可能原因：传入的GUID在NDR上找不到或者网络连接有问题）", LogType.WARRNING);
                    finished(listLinkModels);
                    return;
                }
                // This check runs after the network reply, not before the request, so a repeated
                // id still costs one info request. It then ends the branch with an empty list.
                bool isChecked = isCheckOver.ContainsKey(model.ResourceId);
                // Dependencies are parsed with this model's ExactMatch, so the setting is passed
                // down the tree.
                DownloadListIDInfo idInfo = ParsingInfo(info.GetDependResList(), model.ExactMatch);
                // A leaf, or an id already expanded, reports an empty list. That lets the parent's
                // callback remove it from listTaskModels.
                if (idInfo.ListID.Count == 0 || isChecked)
                {
                    finished(listLinkModels);
                    return;
                }
                // The id is marked before any child is requested, so a cycle back to it ends with
                // an empty report.
                isCheckOver.Add(model.ResourceId, true);
                for (int i = 0; i < idInfo.ListID.Count; i++)
                {
                    // Direct dependencies go into both this node's result and the shared pending
                    // list before any child is requested. This way the pending list cannot empty
                    // while siblings are still outstanding.
                    listLinkModels.Add(idInfo.ListID[i]);
                    listTaskModels.Add(idInfo.ListID[i]);
                }
                // Each child reports back separately, so finished is called once per child, not
                // once per node. Callers must ignore the calls that arrive while listTaskModels is
                // still non-empty.
                for (int i = 0; i < idInfo.ListID.Count; i++)
                {
                    DownloadModel infoModel = idInfo.ListID[i];
                    GetLinkGuids(infoModel, (ret) =>
                    {
                        if (ret != null)
                        {
                            for (int j = 0; j < ret.Count; j++)
                            {
                                // Merges child results while skipping entries that already match
                                // on ResourceId, Lod and resStyle. VrLifeCategory is not compared,
                                // so two entries that differ only by category collapse into one.
                                if (CompareMode1(listLinkModels, ret[j]))
                                {
                                    listLinkModels.Add(ret[j]);
                                }
                            }
                            // CompareMode1 returns false when a match is present. This removes the
                            // finished child from the pending list.
                            if (!CompareMode1(listTaskModels, infoModel))
                            {
                                listTaskModels.Remove(infoModel);
                            }
                            finished(listLinkModels);
                        }
                    }, listTaskModels, isCheckOver);
                }
            });
        }
    }
}
