/*
 * Runs a queue of HTTP file downloads as a single shared instance. Each DownloadObjectItem groups
 * one or more URL and save-path parts under one identifier, and it sits in either the downloading
 * or the downloaded dictionary, keyed by an id from GetUniqueId. Public calls such as LoadObjects,
 * pause, resume and remove change an item's status and then call DownloadWaitingObject, which
 * starts waiting items by priority under a cap on how many run at once. Started items are given
 * OnDownloadObjectProgress and OnDownloadObjectComplete as callbacks; these update per-part byte
 * counts, check them against the files on disk, and on completion rename the .temp files and move
 * the item to the downloaded dictionary. CDownloadBigFile streams one URL into a file, resuming
 * from a byte offset; UnityEvents report changes to listeners, and RecordDownload is handed items
 * to save or remove.
 */
using BestHTTP;
using PriviZo.Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network.ContentManager
{
    public class HttpDownloadBigFileManager
    {
        /// <summary>
        /// Created lazily by Instance; the constructor is private, so Instance is the only way to
        /// obtain the manager.
        /// </summary>
        private static HttpDownloadBigFileManager _instance;
        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating an
        /// instance. locker is a static field initializer, so it is set before this getter first
        /// runs.
        /// </summary>
        public static HttpDownloadBigFileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new HttpDownloadBigFileManager();
                        }
                    }
                }
                return _instance;
            }
        }
        // create object lock semaphore
        private static object locker = new object();

        //下载数量回调
        public UnityAction<bool> RegisterDownLoadNumEvent;
        //设置下载状态
        public UnityAction<bool> SetDownloadStateEvent;

        /// <summary>
        /// Suffix that LoadObjects adds to every save path while a part is downloading;
        /// OnDownloadObjectComplete strips it by renaming the file once all parts check out.
        /// </summary>
        private const string TEMP_EXTENSION_NAME = ".temp";

        //最大同事下载文件数量
        public static int MAX_SAME_TIME_DOWNLOAD_OBJECT_COUNT = 5;
        //唯一id
        private static int m_uniqueId = 0;

        internal static string ResourcesDirectoryPath;
        internal static string RecordDownloadDirectoryPath;

        /// <summary>
        /// Returns a fresh copy of the dictionary values, so callers may sort or remove from the
        /// list without touching _dicDownloading; UnPauseAll relies on this when it drains the
        /// list.
        /// </summary>
        public List<DownloadObjectItem> DownloadingList
        {
            get
            {
                return new List<DownloadObjectItem>(_dicDownloading.Values);
            }
        }

        /// <summary>
        /// Copy of the completed items, built the same way as DownloadingList.
        /// </summary>
        public List<DownloadObjectItem> DownloadedList
        {
            get
            {
                return new List<DownloadObjectItem>(_dicDownloaded.Values);
            }
        }

        /// <summary>
        /// Raised by OnObjectStatusChange after every status transition that goes through it.
        /// Assigning a new event object through the setter below drops any listeners registered on
        /// the old one.
        /// </summary>
        private DownloadObjectEvent _onObjectStatusChangeEvent = new DownloadObjectEvent();
        /// <summary>
        /// UI层监听该事件，数据层如果有监听事件的东西发生改变时则发起该事件。
        /// </summary>
        public DownloadObjectEvent OnObjectStatusChangeEvent
        {
            get
            {
                return _onObjectStatusChangeEvent;
            }

            set
            {
                _onObjectStatusChangeEvent = value;
            }
        }

        /// <summary>
        /// Raised once per LoadObjects call that added a new item or a new part to an existing
        /// item.
        /// </summary>
        private DownloadObjectEvent _onNewDownloadObjectEvent = new DownloadObjectEvent();
        /// <summary>
        /// UI层监听该事件，数据层如果有新的下载内容数据发起则发起该事件。
        /// </summary>
        public DownloadObjectEvent OnNewDownloadObjectEvent
        {
            get
            {
                return _onNewDownloadObjectEvent;
            }

            set
            {
                _onNewDownloadObjectEvent = value;
            }
        }

        /// <summary>
        /// Raised from OnDownloadObjectProgress with the item's identifier after totalProgress has
        /// been recomputed.
        /// </summary>
        private DownloadProgressEvent _onProgressChangeEvent = new DownloadProgressEvent();
        /// <summary>
        /// UI层监听该事件，数据层进度发生改变时则发起该事件。
        /// </summary>
        public DownloadProgressEvent OnProgressChangeEvent
        {
            get
            {
                return _onProgressChangeEvent;
            }

            set
            {
                _onProgressChangeEvent = value;
            }
        }

        /// <summary>
        /// Raised with the identifier and the final, non-.temp file paths once an item has fully
        /// completed.
        /// </summary>
        private DownloadCompleteEvent _onDownloadCompleteEvent = new DownloadCompleteEvent();
        /// <summary>
        /// UI层监听该事件，下载完成时则发起该事件。
        /// </summary>
        public DownloadCompleteEvent OnDownloadCompleteEvent
        {
            get
            {
                return _onDownloadCompleteEvent;
            }

            set
            {
                _onDownloadCompleteEvent = value;
            }
        }

        /// <summary>
        /// DownloadObjectEvent 事件定义，方便UI层的监听使用。
        /// </summary>
        public class DownloadObjectEvent : UnityEvent<DownloadObjectItem> { }
        /// <summary>
        /// DownloadProgressEvent 事件定义，方便UI层的监听使用。
        /// </summary>
        public class DownloadProgressEvent : UnityEvent<string, DownloadObjectItem> { }
        /// <summary>
        /// DownloadCompleteEvent 事件定义，方便UI层的监听使用。
        /// </summary>
        public class DownloadCompleteEvent : UnityEvent<string, List<string>> { }

        /// <summary>
        /// 现正在下载的内容列表。
        /// </summary>
        private Dictionary<int, DownloadObjectItem> _dicDownloading = new Dictionary<int, DownloadObjectItem>();

        /// <summary>
        /// 下载完成的内容列表。
        /// </summary>
        private Dictionary<int, DownloadObjectItem> _dicDownloaded = new Dictionary<int, DownloadObjectItem>();

        /// <summary>
        /// Private so that instances come only from Instance.
        /// </summary>
        private HttpDownloadBigFileManager()
        {
        }
        /// <summary>
        /// 中途退出或者意外退出时，应该保存一下现在的下载状态，方便下次开启的时候可以快速恢复下载状态
        /// </summary>
        ~HttpDownloadBigFileManager()
        {
            // Pausing first aborts running requests and marks them Pause, so the records saved
            // below store a paused state together with the byte counts reached so far.
            PauseAll();
            // ElementAt(i) walks the dictionary from the start on each call, so this loop is
            // quadratic in the number of downloading items.
            for (int i = 0; i < _dicDownloading.Count; i++)
            {
                RecordDownload.Save(_dicDownloading.ElementAt(i).Value);
            }
        }

        #region 外部接口

        /// <summary>
        /// 初次读取的数据
        /// </summary>
        /// <param name="listDownloading">正在下载的数据</param>
        public void InitLoad(List<DownloadObjectItem> listDownloading)
        {
            // A null list leaves the current downloading dictionary untouched; an empty list
            // clears it.
            if (listDownloading != null)
            {
                _dicDownloading.Clear();
                for (int i = 0; i < listDownloading.Count; i++)
                {
                    DownloadObjectItem newItem = listDownloading[i];
                    // Ids are reissued in this session rather than taken from the loaded items, so
                    // keys always come from GetUniqueId. startDownloadTime is reset to now for
                    // every loaded item, so UnPauseAll's oldest-first order among them follows
                    // list order only as far as ToFileTime ticks differ.
                    newItem.uniqueId = GetUniqueId();
                    newItem.startDownloadTime = DateTime.Now.ToFileTime();
                    // Items keep their loaded status and nothing is scheduled here; they start
                    // only after a later call, such as UnPauseAll, runs DownloadWaitingObject.
                    _dicDownloading[newItem.uniqueId] = newItem;
                }
            }
        }

        /// <summary>
        /// 获取正在下载的资源
        /// </summary>
        /// <param name="identifier">资源标识</param>
        /// <returns>找到的文件</returns>
        public DownloadObjectItem GetDownloadingInfo(string identifier)
        {
            // Linear scan that returns the first item with a matching identifier; if several items
            // share an identifier, which one comes first depends on dictionary enumeration order.
            foreach (var item in _dicDownloading)
            {
                if (item.Value.identifier == identifier)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 检查是否以及下载
        /// </summary>
        /// <param name="identifier">资源表示</param>
        /// <returns>资源表示</returns>
        public bool IsDownloaded(string identifier)
        {
            // Answers from RecordDownload's stored records rather than from _dicDownloaded, so an
            // item can count as downloaded even before InitDownloadFinishData has filled the
            // dictionary.
            return RecordDownload.IsDownloaded(identifier);
        }
        /// <summary>
        /// 是否正在下载内容
        /// </summary>
        /// <param name="identifier">Identifier.</param>
        public bool IsDownloading(string identifier)
        {
            return GetDownloadingInfo(identifier) != null;
        }
        /// <summary>
        /// 当前是否是暂停状态
        /// </summary>
        /// <param name="identifier">Identifier.</param>
        public bool IsPause(string identifier)
        {
            DownloadObjectItem downloadItem = GetDownloadingInfo(identifier);
            // An identifier with no downloading item is reported as not paused.
            return downloadItem != null && downloadItem.downloadStatus == DownloadStatus.Pause;
        }
        /// <summary>
        /// 初始化加载下载完成的资源
        /// </summary>
        /// <param name="downloadeds">下载完成的数据传入</param>
        public void InitDownloadFinishData(List<RecordDownloadInfo> downloadeds)
        {
            // A null list keeps the current completed items; otherwise they are replaced by
            // conversions of the given records, each with a new id.
            if (downloadeds != null)
            {
                _dicDownloaded.Clear();
                for (int i = 0; i < downloadeds.Count; i++)
                {
                    DownloadObjectItem newItem = RecordDownload.ConverDownloadInfoToItem(downloadeds[i]);
                    newItem.uniqueId = GetUniqueId();
                    newItem.startDownloadTime = DateTime.Now.ToFileTime();
                    LogHelper.Log($" PPT Dwonloaded InitDownloadFinishData: {newItem.uniqueId}, size:{_dicDownloaded.Count} ");
                    _dicDownloaded[newItem.uniqueId] = newItem;
                }
            }
        }

        /// <summary>
        /// 获取下载完成的资源
        /// </summary>
        /// <param name="identifier">表示</param>
        /// <returns>请求到的资源</returns>
        public DownloadObjectItem GetDownloadedInfo(string identifier)
        {
            // Same first-match scan as GetDownloadingInfo, over the completed items.
            foreach (var item in _dicDownloaded)
            {
                if (item.Value.identifier == identifier)
                {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// 下载列表
        /// </summary>
        /// <param name="titleName">标题名称.</param>
        /// <param name="itemName">项目名称.</param>
        /// <param name="identifier">ID 标识.</param>
        /// <param name="urls">url列表.</param>
        /// <param name="fileSavePaths">文件保存路径.</param>
        /// <param name="priority">优先级.</param>
        /// <param name="coverUrl">封面路径.</param>
        /// <param name="subCategory">子类，用户显示标记是video 还是其他文件类型.</param>
        /// <param name="formatType">格式，html wbe 视频 默认非2</param>
        /// <param name="customParam">自定义参数.</param>
        /// <param name="tip">提示.</param>
        /// <param name="ignoreDownloaded">是否需要检查下载的,不检查就是直接下载</param>
        /// <returns>下载列表</returns>
        public DownloadObjectItem LoadObjects(string titleName, string itemName, string identifier, List<string> urls, List<string> fileSavePaths, DownloadPriority priority, string coverUrl, string subCategory, string formatType, object customParam, string tip, bool ignoreDownloaded)
        {
            // urls and fileSavePaths are read in parallel by index, so fileSavePaths must have at
            // least as many entries as urls. If urls is empty, this stays null and nothing is
            // scheduled or raised.
            DownloadObjectItem downloadObjectItem = null;
            bool isSameURLAndIdDownloadObject = false;
            bool hasNewPart = false;
            for (int i = 0; i < urls.Count; i++)
            {
                string url = urls[i];
                string fileSavePath = fileSavePaths[i];
                // Example: "a/b.pdf" becomes "a/b.pdf.temp"; a path that already ends in .temp is
                // kept as is, so the suffix is never doubled.
                if (!fileSavePath.EndsWith(TEMP_EXTENSION_NAME)) fileSavePath += TEMP_EXTENSION_NAME;

                // A part that is already queued under the same identifier and URL is not added
                // again; it is only revived if it failed or was paused.
                downloadObjectItem = GetSameURLAndIDDownloadObject(url, identifier);
                if (downloadObjectItem != null)
                {
                    if (downloadObjectItem.downloadStatus == DownloadStatus.Error)
                    {
                        RestartObject(downloadObjectItem);
                    }
                    else if (downloadObjectItem.downloadStatus == DownloadStatus.Pause)
                    {
                        UnPauseObject(downloadObjectItem);
                    }
                    isSameURLAndIdDownloadObject = true;
                }
                else
                {
                    // The stale temp file is deleted before the part is registered so that a
                    // resumed write cannot append to bytes left by an earlier attempt. A failed
                    // delete is logged and loading carries on.
                    hasNewPart = true;
                    try
                    {
                        if (File.Exists(fileSavePath))
                        {
                            File.Delete(fileSavePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(ex);
                    }


                    // Returns an item with this identifier that does not yet contain this URL.
                    // Example: for identifier "X" with urls [u1, u2], u1 creates a new item, then
                    // u2 finds that item here and is appended as its second part, so both URLs end
                    // up in one item.
                    downloadObjectItem = GetSameIdDownloadObject(_dicDownloading, url, identifier);

                    if (downloadObjectItem == null)
                    {
                        // 没有当前id的资源
                        downloadObjectItem = new DownloadObjectItem();
                        downloadObjectItem.url = new List<string>();
                        downloadObjectItem.progress = new List<float>();
                        downloadObjectItem.downloaded = new List<int>();
                        downloadObjectItem.downloadLength = new List<int>();
                        downloadObjectItem.fileSavePath = new List<string>();
                        downloadObjectItem.url.Add(url);
                        downloadObjectItem.progress.Add(0);
                        downloadObjectItem.downloaded.Add(0);
                        downloadObjectItem.downloadLength.Add(0);
                        downloadObjectItem.fileSavePath.Add(fileSavePath);
                        downloadObjectItem.uniqueId = GetUniqueId();
                        downloadObjectItem.identifier = identifier;
                        downloadObjectItem.itemName = itemName;
                        downloadObjectItem.tip = tip;
                        downloadObjectItem.customParam = customParam;
                        downloadObjectItem.downloadPriority = priority;
                        // New items enter as Wait; DownloadWaitingObject, called after the loop,
                        // decides whether they start now.
                        downloadObjectItem.downloadStatus = DownloadStatus.Wait;
                        downloadObjectItem.startDownloadTime = DateTime.Now.ToFileTime();
                        downloadObjectItem.coverUrl = coverUrl;
                        downloadObjectItem.subCategory = subCategory;
                        downloadObjectItem.TitleName = titleName;
                        downloadObjectItem.formatType = formatType;
                        downloadObjectItem.lastTotalLength = 0;
                        downloadObjectItem.lastUpdateDateTime = DateTime.Now.ToFileTime();
                        downloadObjectItem.ignoreDownloaded = ignoreDownloaded;

                        _dicDownloading[downloadObjectItem.uniqueId] = downloadObjectItem;
                        // Saved at creation so the item is on record even before any bytes arrive.
                        RecordDownload.Save(downloadObjectItem);
                    }
                    else
                    {
                        // 下载列表中有当前id的资源，将资源添加进来
                        downloadObjectItem.url.Add(url);
                        downloadObjectItem.progress.Add(0);
                        downloadObjectItem.downloaded.Add(0);
                        downloadObjectItem.downloadLength.Add(0);
                        downloadObjectItem.fileSavePath.Add(fileSavePath);
                    }

                }
            }

            // Runs when at least one part was new; a call whose URLs were all already queued only
            // revived them above and raises no new-object event. The item used is the one from the
            // last URL processed, which is also what is returned.
            if (downloadObjectItem != null && (hasNewPart || !isSameURLAndIdDownloadObject))
            {
                // Aborting and recreating the request lets the newly appended part be included in
                // the running download.
                if (downloadObjectItem.downloadStatus == DownloadStatus.Downloading)
                {
                    AbortRequest(downloadObjectItem);
                    CreateRequest(downloadObjectItem);
                }

                DownloadWaitingObject();

                OnNewDownloadObjectEvent.Invoke(downloadObjectItem);
            }
            return downloadObjectItem;
        }

        /// <summary>
        /// 暂停下载
        /// </summary>
        public void PauseAll()
        {

            // Pause and Error items are skipped, so failed items keep their Error status and are
            // not notified again.
            for (int i = 0; i < _dicDownloading.Count; i++)
            {
                DownloadObjectItem item = _dicDownloading.ElementAt(i).Value;
                // Wait items are also set to Pause here, so a later DownloadWaitingObject call
                // will not start them.
                if (item.downloadStatus != DownloadStatus.Pause && item.downloadStatus != DownloadStatus.Error)
                {
                    item.downloadStatus = DownloadStatus.Pause;
                    AbortRequest(item);
                    OnObjectStatusChange(item);
                }
            }

        }

        /// <summary>
        /// 重新开始下载
        /// </summary>
        public void UnPauseAll()
        {

            // DownloadingList is a copy, so removing from items does not change _dicDownloading.
            List<DownloadObjectItem> items = DownloadingList;
            // Oldest startDownloadTime first, so earlier-added items are moved to Wait and offered
            // to the scheduler before later ones.
            items.Sort((DownloadObjectItem x, DownloadObjectItem y) => { return x.startDownloadTime.CompareTo(y.startDownloadTime); });
            while (items.Count > 0)
            {
                DownloadObjectItem item = items[0];
                if (item.downloadStatus == DownloadStatus.Error)
                {
                    // A failed item is resumed from zero: its progress and byte counts are cleared
                    // and its partial files and resume record are deleted, since the bytes on disk
                    // can no longer be trusted.
                    ResetDownloadProgressData(item);
                }
                // Every item in the list, whatever its status (Pause, Wait or already
                // Downloading), is set to Wait, and the scheduler runs after each one; items
                // already running are restarted through WaitStateToDowloadingState if a slot is
                // free.
                item.downloadStatus = DownloadStatus.Wait;
                items.RemoveAt(0);
                OnObjectStatusChange(item);
                DownloadWaitingObject();
            }
            if (SetDownloadStateEvent != null) SetDownloadStateEvent(true);
        }

        /// <summary>
        /// 暂停单个下载任务.
        /// </summary>
        /// <param name="item">下载源.</param>
        public void PauseObject(DownloadObjectItem item)
        {

            // Complete items are ignored, and Error or Pause items are left as they are; only
            // Downloading or Wait items can be paused.
            if (item != null && item.downloadStatus != DownloadStatus.Complete)
            {
                if (item.downloadStatus == DownloadStatus.Downloading || item.downloadStatus == DownloadStatus.Wait)
                {
                    Debug.Log($"Pause Download: item's name is {item.itemName}, url is [{item.url[0]}]");
                    if (item.downloadStatus == DownloadStatus.Downloading)
                    {
                        AbortRequest(item);
                    }
                    item.downloadStatus = DownloadStatus.Pause;
                    OnObjectStatusChange(item);
                    // Pausing frees a slot, so the scheduler may start the next waiting item
                    // straight away.
                    DownloadWaitingObject();
                }
            }

        }

        /// <summary>
        /// 通过下载源 重新开始暂停的某个下载任务
        /// </summary>
        /// <param name="item">资源库中需要重新下载某个资源.</param>
        public void UnPauseObject(DownloadObjectItem item)
        {
            // Only Pause items are moved to Wait; whether they actually start depends on free
            // slots in DownloadWaitingObject.
            if (item != null && item.downloadStatus == DownloadStatus.Pause)
            {
                Debug.Log($"UnPause Download: item's name is {item.itemName}, url is [{item.url[0]}]");
                item.downloadStatus = DownloadStatus.Wait;
                OnObjectStatusChange(item);
                DownloadWaitingObject();
            }
        }

        /// <summary>
        /// 根据资源序列Id 重新开始某个暂停的下载任务.
        /// </summary>
        /// <param name="identifier">资源库中需要重新下载的标识.</param>
        public void UnPauseObject(string identifier)
        {
            // Only the first item found with this identifier is unpaused.
            foreach (var item in _dicDownloading)
            {
                if (item.Value.identifier == identifier)
                {
                    UnPauseObject(item.Value);
                    break;
                }
            }
        }
        /// <summary>
        /// 重新下载已经下载了的文件
        /// </summary>
        /// <param name="item">item.</param>
        public void RestartDownloadedToDownLoading(DownloadObjectItem item)
        {
            // Marked Error rather than Wait, so it is not started here; RestartObject or
            // UnPauseAll accepts the Error status and queues it again.
            item.downloadStatus = DownloadStatus.Error;
            _dicDownloaded.Remove(item.uniqueId);
            _dicDownloading[item.uniqueId] = item;
            // Clears progress and deletes the item's files and resume record, so the next download
            // starts from zero. The item keeps its uniqueId, so it moves between dictionaries
            // under the same key.
            ResetDownloadProgressData(item);
            OnObjectStatusChange(item);
        }

        /// <summary>
        /// 重新下载资源
        /// </summary>
        /// <param name="item">资源库中需要重新下载某个资源，在列表中需要的是Error已经Remove的状态.</param>
        public void RestartObject(DownloadObjectItem item)
        {
            // Only Error or Remove items are reset and queued; items in other states are left
            // alone.
            if (item != null && (item.downloadStatus == DownloadStatus.Error || item.downloadStatus == DownloadStatus.Remove))
            {
                Debug.Log($"Restart Download: item's name is {item.itemName}, url is [{item.url[0]}]");
                ResetDownloadProgressData(item);
                item.downloadStatus = DownloadStatus.Wait;
                OnObjectStatusChange(item);
                DownloadWaitingObject();
            }
            // Runs even when the item was not restarted.
            if (SetDownloadStateEvent != null) SetDownloadStateEvent(true);
        }

        /// <summary>
        /// 删除下载
        /// </summary>
        /// <param name="item">资源数据.</param>
        private void RemoveObject(DownloadObjectItem item, bool inCludeFile)//删除不同，是不同的list 在这里移除
        {
            if (item != null)
            {
                Debug.Log($"Remove Download: item's name is {item.itemName}, url is [{item.url[0]}]");
                AbortRequest(item);
                // A completed item keeps its final files unless inCludeFile is true, and then only
                // its resume record is dropped; any unfinished item always has its partial files
                // deleted.
                if (item.downloadStatus != DownloadStatus.Complete || inCludeFile)
                {
                    DeleteOldFile(item);
                }
                else
                {
                    RecordDownload.DeleteResumeDownloadJson(item);
                }
                // Must run before the status is set to Remove below, because RemoveObjectItem
                // chooses the dictionary by whether the status is Complete.
                RemoveObjectItem(item);
                RecordDownload.RmoveFromDownload(item);
                item.downloadStatus = DownloadStatus.Remove;
                OnObjectStatusChange(item);
            }
            // Reports that nothing is downloading once the downloading dictionary is empty,
            // whichever list the removed item came from.
            if (DownloadingList.Count == 0)
            {
                if (SetDownloadStateEvent != null) SetDownloadStateEvent(false);
            }
        }

        /// <summary>
        /// 删除下载列表中的一个下载资源
        /// </summary>
        /// <param name="item">下载列表中的一个下载资源.</param>
        public void RemoveDownloadingObject(DownloadObjectItem item)
        {
            // Looks the item up by identifier, not by reference, so another item object with the
            // same identifier also leads to a removal.
            if (IsDownloading(item.identifier))
            {
                int removeKey = 0;
                foreach (var i in _dicDownloading)
                {
                    if (i.Value.identifier == item.identifier)
                    {
                        // The key of the first item with this identifier is removed below in
                        // addition to the one RemoveObject removes by the passed item's uniqueId;
                        // when these are the same entry, the second removal finds nothing.
                        removeKey = i.Key;
                        break;
                    }
                }
                RemoveObject(item, false);
                _dicDownloading.Remove(removeKey);
                // The removal frees a slot, so the next waiting item can start.
                DownloadWaitingObject();
            }
            if (DownloadingList.Count == 0)
            {
                if (SetDownloadStateEvent != null) SetDownloadStateEvent(false);
            }
        }

        /// <summary>
        /// 删除现在正在下载任务的所有资源
        /// </summary>
        public void RemoveAllDownloadingObject()
        {
            // Pausing first moves every Wait item to Pause, so the DownloadWaitingObject calls
            // between removals have nothing to start while the list is being emptied.
            PauseAll();
            // Taken as a copy because RemoveObject deletes entries from _dicDownloading during the
            // loop.
            List<DownloadObjectItem> items = new List<DownloadObjectItem>(_dicDownloading.Values);
            while (items.Count > 0)
            {
                DownloadObjectItem item = items[0];
                items.RemoveAt(0);
                RemoveObject(item, false);
                DownloadWaitingObject();
            }
            if (DownloadingList.Count == 0)
            {
                if (SetDownloadStateEvent != null) SetDownloadStateEvent(false);
            }
        }

        /// <summary>
        /// 从已经下载完成的资源中删除单个下载资源
        /// </summary>
        /// <param name="item">下载源.</param>
        public void RemoveDwonloadedObject(DownloadObjectItem item, bool inCludeFile = false)
        {

            // Decided by RecordDownload's records; an item with no record is left in both
            // dictionaries.
            if (IsDownloaded(item.identifier))
            {

                int removeKey = 0;
                // Searches the downloading dictionary for an entry with the same identifier and
                // uses its key to remove from _dicDownloaded.
                foreach (var i in _dicDownloading)
                {
                    if (i.Value.identifier == item.identifier)
                    {
                        removeKey = i.Key;
                        break;
                    }
                }
                // 0 means no match was found, since GetUniqueId never issues 0; the item's own
                // uniqueId is then used as the key for the completed dictionary.
                if (removeKey == 0)
                {
                    removeKey = item.uniqueId;
                    LogHelper.Log($" PPT Dwonloaded Module uniqueId: {removeKey}, size:{_dicDownloaded.Count} ");
                }
                _dicDownloaded.Remove(removeKey);
                // inCludeFile is passed on so the caller decides whether the finished files on
                // disk are deleted.
                RemoveObject(item, inCludeFile);
            }

        }

        /// <summary>
        /// 清除下载字典下所有的资源
        /// </summary>
        /// <param name="inCludeFile">是否需要包含资源文件.</param>
        public void RemoveAllDownloadedObject(bool inCludeFile = false)
        {
            // Copy taken because RemoveObject removes each completed item from _dicDownloaded
            // while the loop runs.
            List<DownloadObjectItem> items = new List<DownloadObjectItem>(_dicDownloaded.Values);
            while (items.Count > 0)
            {
                DownloadObjectItem item = items[0];
                items.RemoveAt(0);
                RemoveObject(item, inCludeFile);
            }
            // Clears anything RemoveObject did not remove, for example an entry whose item status
            // is no longer Complete.
            _dicDownloaded.Clear();
        }
        /// <summary>
        /// 判断是否下载失败
        /// </summary>
        /// <returns><c>true</c>, if download error was ised, <c>false</c> otherwise.</returns>
        /// <param name="downloadItem">Download item.</param>
        public static bool IsDownloadError(DownloadObjectItem downloadItem)
        {
            bool result = false;
            // Checks each part: the recorded byte count must equal the file length on disk.
            // Example: downloaded[0] = 4096 with a 3000-byte file is an error. A missing file
            // counts as an error only if bytes were recorded for it, so a part that has not
            // started yet passes.
            if (downloadItem.downloaded.Count == downloadItem.fileSavePath.Count)
            {
                for (int i = 0; i < downloadItem.downloaded.Count; i++)
                {
                    int downloaded = downloadItem.downloaded[i];
                    // 判断文件是否存在
                    if (File.Exists(downloadItem.fileSavePath[i]))
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(downloadItem.fileSavePath[i]);
                            // 判断与文件大小是否相等
                            if (downloaded != fileInfo.Length)
                            {
                                result = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                            result = true;
                            break;
                        }
                    }
                    else
                    {
                        if (downloaded > 0)
                            result = true;
                    }
                }
            }
            else
            {
                // When the list lengths differ, the mismatch is logged and the method returns
                // false, so such an item is not reported as failed.
                Debug.LogError("Resume Download：downloaded list length not equal fileSavePath list.");
            }

            return result;
        }

        public static bool IsDownloadError(RecordDownloadInfo recordInfo)
        {
            bool result = false;
            // A record missing either array is reported as not failed.
            if (recordInfo.downloaded == null || recordInfo.savePath == null) return result;
            if (recordInfo.downloaded.Length == recordInfo.savePath.Length)
            {
                for (int i = 0; i < recordInfo.downloaded.Length; i++)
                {
                    int downloaded = recordInfo.downloaded[i];
                    // 判断文件是否存在
                    if (File.Exists(recordInfo.savePath[i]))
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(recordInfo.savePath[i]);
                            // 判断与文件大小是否相等
                            if (downloaded != fileInfo.Length)
                            {
                                result = true;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                            result = true;
                            break;
                        }
                    }
                    else
                    {
                        if (downloaded > 0)
                            result = true;
                    }
                }

                // Runs only after all the byte checks pass: each additional path must exist as
                // either a directory or a file, and the first one missing makes the record an
                // error.
                if (!result && recordInfo.additionalPath != null)
                {
                    for (int i = 0; i < recordInfo.additionalPath.Length; i++)
                    {
                        result = !Directory.Exists(recordInfo.additionalPath[i]) && !File.Exists(recordInfo.additionalPath[i]);
                        if (result) break;
                    }
                }

            }
            else
            {
                Debug.LogError("Resume Download：downloaded list length not equal fileSavePath list.");
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Signature of the progress callback handed to DownloadObjectItem.CreateDownThread; the
        /// parameters are the item's uniqueId, the part index, bytes so far, expected total bytes
        /// and the BestHTTP request state.
        /// </summary>
        public delegate void OnDownloadObjectProgressDelegate(int uniqueId, int index, int download, int length,HTTPRequestStates states);
        private void OnDownloadObjectProgress(int uniqueId, int index, int download, int length, HTTPRequestStates states)
        {

            DownloadObjectItem item;
            // Progress for an item no longer in the downloading dictionary (removed or completed)
            // is dropped, as are negative part indexes.
            if (_dicDownloading.TryGetValue(uniqueId, out item) && index >= 0)
            {
                item.downloaded[index] = download;
                DownloadStatus status = item.downloadStatus;
                // 判断下载长度是否有发生改变，并且赋值
                if (length > 0)
                {
                    // A positive length that differs from one recorded earlier for this part means
                    // the file's size changed between requests, so the item is failed. Example:
                    // 5000 recorded, then 5200 reported makes the status Error; the first positive
                    // length is stored.
                    if (item.downloadLength[index] > 0 && item.downloadLength[index] != length)
                    {
                        status = DownloadStatus.Error;
                    }
                    else
                    {
                        item.downloadLength[index] = length;
                    }
                }
                // Error and both timeout states from BestHTTP also fail the item.
                if (states == HTTPRequestStates.Error || states == HTTPRequestStates.ConnectionTimedOut || states == HTTPRequestStates.TimedOut)
                {
                    status = DownloadStatus.Error;
                }
                // Example: 512 of 2048 bytes gives 0.25; an unknown length (0 or less) gives 0
                // rather than dividing by zero.
                float progress = length <= 0 ? 0 : download / (float)length;
                item.progress[index] = progress;

                if (_onProgressChangeEvent != null)
                {
                    float totalProgress = 0;
                    for (int i = 0; i < item.progress.Count; i++)
                    {
                        totalProgress += item.progress[i];
                    }
                    // Item progress is the plain mean of the part fractions, not weighted by size.
                    // Example: parts at 1.0 and 0.5 give 0.75 even if the second part is much
                    // larger.
                    item.totalProgress = totalProgress / item.progress.Count;
                    _onProgressChangeEvent.Invoke(item.identifier, item);
                }

                if (status == DownloadStatus.Error)
                {
                    OnObjectError(item);
                }

                // Checks the files on disk against the recorded counts, which can fail the item,
                // and saves the record on every progress call, so resume data stays current.
                TimingTesting(item);
            }
        }

        /// <summary>
        /// Signature of the completion callback handed to DownloadObjectItem.CreateDownThread,
        /// given the item's uniqueId and the index of the finished part.
        /// </summary>
        public delegate void OnDownloadObjectCompleteDelegate(int uniqueId, int index);
        private void OnDownloadObjectComplete(int uniqueId, int index)
        {
            DownloadObjectItem item;
            if (_dicDownloading.TryGetValue(uniqueId, out item))
            {
                if (index >= 0)
                {
                    // The finished part counts as fully done whatever its last reported fraction
                    // was.
                    item.progress[index] = 1;
                    float totalProgress = 0;
                    for (int i = 0; i < item.progress.Count; i++)
                    {
                        totalProgress += item.progress[i];
                    }
                    // 判断 浮点数比较浮点数 精度相等
                    if (Mathf.Approximately(totalProgress, item.progress.Count))
                    {
                        // 判断是否下载正确
                        if (TimingTesting(item))
                        {
                            // 下载出错
                        }
                        else
                        {
                            bool isComplete = false;
                            try
                            {
                                for (int i = 0; i < item.fileSavePath.Count; i++)
                                {
                                    // 判断文件后缀是否是temp
                                    if (item.fileSavePath[i].EndsWith(TEMP_EXTENSION_NAME))
                                    {
                                        // Example: "video.mp4.temp" becomes "video.mp4".
                                        string fileName = item.fileSavePath[i].Substring(0, item.fileSavePath[i].Length - TEMP_EXTENSION_NAME.Length);
                                        // An earlier finished file at the target name is deleted
                                        // so that File.Move, which does not overwrite, can
                                        // succeed.
                                        if (File.Exists(fileName))
                                        {
                                            // 判断是否存在 下载好的文件，如果存在就删除
                                            File.Delete(fileName);
                                        }

                                        // 判断文件存在 就将文件保存地址重设置为了没有temp的文件路径
                                        if (File.Exists(item.fileSavePath[i]))
                                        {
                                            File.Move(item.fileSavePath[i], fileName);
                                            // The stored path is updated so the completion event
                                            // and the saved record point at the renamed file.
                                            item.fileSavePath[i] = fileName;
                                        }
                                    }
                                }
                                item.finishTime = DateTime.Now.ToFileTime();
                                RecordDownload.Save(item);
                                // Set only after every rename and the save succeed; any exception
                                // above leaves it false and the item is failed below.
                                isComplete = true;
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError(ex);
                            }
                            if (isComplete)
                            {
                                // 设置下载状态
                                item.downloadStatus = DownloadStatus.Complete;
                                // The item keeps its uniqueId as the key when it moves to the
                                // completed dictionary.
                                _dicDownloading.Remove(uniqueId);
                                _dicDownloaded[uniqueId] = item;
                                Debug.Log($"Download Complete: item's name is {item.itemName}, url is [{item.url[0]}]");
                                OnObjectStatusChange(item);
                                if (_onDownloadCompleteEvent != null)
                                {
                                    _onDownloadCompleteEvent.Invoke(item.identifier, item.fileSavePath);
                                }
                            }
                            else
                            {
                                OnObjectError(item);
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("Downloading List without the download task, but the task excuted. UniqueId Id：" + uniqueId);
            }
            // Runs on every call, including for unknown ids and unfinished parts, so a slot freed
            // by a finished or failed item is filled at once.
            DownloadWaitingObject();
        }


        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="item">item</param>
        private void OnObjectStatusChange(DownloadObjectItem item)
        {
            // Every status change reaches the UI event first; the two counters below are side
            // signals.
            _onObjectStatusChangeEvent.Invoke(item);

            if (item.downloadStatus == DownloadStatus.Complete && RegisterDownLoadNumEvent != null)//当前设置状态为Complete时，登记下载数量
            {
                RegisterDownLoadNumEvent(true);
            }

            // Whenever the downloading dictionary is empty after a change, listeners are told that
            // downloading has stopped.
            if (DownloadingList.Count == 0)
            {
                if (SetDownloadStateEvent != null) SetDownloadStateEvent(false);
            }
        }

        /// <summary>
        /// 当前下载文件
        /// </summary>
        /// <param name="item">item参数</param>
        private void OnObjectError(DownloadObjectItem item)
        {
            // The request is aborted before the status is set, so a failed item does not keep
            // writing.
            AbortRequest(item);
            item.downloadStatus = DownloadStatus.Error;
            OnObjectStatusChange(item);
            // The failed item no longer holds a slot, so the next waiting item may start.
            DownloadWaitingObject();
            if (RegisterDownLoadNumEvent != null)
            {
                RegisterDownLoadNumEvent(false);//当前下载列表中有错误，更新状态
            }
        }

        private void AbortRequest(DownloadObjectItem item)
        {
            item.AbortAll();
        }

        /// <summary>
        /// 获取相同的url下载资源.
        /// </summary>
        /// <returns>下载资源.</returns>
        /// <param name="url">标识.</param>
        private DownloadObjectItem GetSameURLAndIDDownloadObject(string url, string identifier)
        {
            // Matches an item only when both the identifier and one of its part URLs match, unlike
            // GetSameIdDownloadObject, which needs the URL to be absent.
            for (int i = 0; i < _dicDownloading.Count; i++)
            {
                KeyValuePair<int, DownloadObjectItem> kv = _dicDownloading.ElementAt(i);
                if (kv.Value.identifier == identifier)
                {
                    for (int j = 0; j < kv.Value.url.Count; j++)
                    {
                        if (kv.Value.url[j] == url)
                        {
                            return kv.Value;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取相同ID的下载资源
        /// </summary>
        /// <param name="dic">Dic.</param>
        /// <param name="url">URL.</param>
        /// <param name="identifier">Identifier.</param>
        private DownloadObjectItem GetSameIdDownloadObject(Dictionary<int, DownloadObjectItem> dic, string url, string identifier)
        {
            // Returns the first item with this identifier that does not already contain the URL,
            // which is where LoadObjects appends a new part. Returns null when no item has the
            // identifier or every such item already holds the URL.
            for (int i = 0; i < dic.Count; i++)
            {
                KeyValuePair<int, DownloadObjectItem> kv = dic.ElementAt(i);
                if (kv.Value.identifier == identifier)
                {
                    bool isExists = false;
                    for (int j = 0; j < kv.Value.url.Count; j++)
                    {
                        if (kv.Value.url[j] == url)
                        {
                            isExists = true;
                            break;
                        }
                    }
                    if (!isExists)
                    {
                        return kv.Value;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 下载等待中的对象
        /// </summary>
        private void DownloadWaitingObject()
        {

            // Only Downloading and Wait items are bucketed; Pause, Error, Complete and Remove
            // items are ignored. Priorities other than Low, High and Super go to globalList.
            List<DownloadObjectItem> lowList = new List<DownloadObjectItem>();
            List<DownloadObjectItem> globalList = new List<DownloadObjectItem>();
            List<DownloadObjectItem> highList = new List<DownloadObjectItem>();
            List<DownloadObjectItem> superList = new List<DownloadObjectItem>();


            for (int i = 0; i < _dicDownloading.Count; i++)
            {
                KeyValuePair<int, DownloadObjectItem> kv = _dicDownloading.ElementAt(i);

                if (kv.Value.downloadStatus == DownloadStatus.Downloading || kv.Value.downloadStatus == DownloadStatus.Wait)
                {
                    switch (kv.Value.downloadPriority)
                    {
                        case DownloadPriority.Low:
                            lowList.Add(kv.Value);
                            break;
                        case DownloadPriority.High:
                            highList.Add(kv.Value);
                            break;
                        case DownloadPriority.Super:
                            superList.Add(kv.Value);
                            break;
                        default:
                            globalList.Add(kv.Value);
                            break;
                    }
                }
            }

            // Sorts each bucket by status in descending order of the enum value, so items with the
            // same status are grouped before slots are handed out; the relative order of
            // Downloading and Wait follows the enum's values.
            highList.Sort((DownloadObjectItem x, DownloadObjectItem y) => { return y.downloadStatus.CompareTo(x.downloadStatus); });
            globalList.Sort((DownloadObjectItem x, DownloadObjectItem y) => { return y.downloadStatus.CompareTo(x.downloadStatus); });
            lowList.Sort((DownloadObjectItem x, DownloadObjectItem y) => { return y.downloadStatus.CompareTo(x.downloadStatus); });

            // Super items are started whenever they wait and never count toward
            // MAX_SAME_TIME_DOWNLOAD_OBJECT_COUNT.
            for (int i = 0; i < superList.Count; i++)
            {
                DownloadObjectItem item = superList[i];
                if (item.downloadStatus == DownloadStatus.Wait)
                {
                    WaitStateToDowloadingState(item);
                }
            }

            // Shared across the three calls below, so High items fill slots first, then default,
            // then Low.
            int loadingCount = 0;

            // Example with a cap of 5: three waiting High items start (count 3), the first two of
            // four running default items are counted (count 5), and the remaining two default
            // items are aborted and set back to Wait.
            DownloadingListObj(highList, ref loadingCount);
            DownloadingListObj(globalList, ref loadingCount);
            DownloadingListObj(lowList, ref loadingCount);
        }

        private void DownloadingListObj(List<DownloadObjectItem> priorityList, ref int loadingCount)
        {
            for (int i = 0; i < priorityList.Count; i++)
            {
                if (loadingCount < MAX_SAME_TIME_DOWNLOAD_OBJECT_COUNT)
                {
                    if (priorityList[i].downloadStatus == DownloadStatus.Wait)
                    {
                        loadingCount++;
                        WaitStateToDowloadingState(priorityList[i]);
                    }
                    else if (priorityList[i].downloadStatus == DownloadStatus.Downloading)
                    {
                        loadingCount++;
                    }
                }
                else
                {
                    // Once the cap is reached, an item still Downloading is aborted and returned
                    // to Wait without a status-change event; Wait items stay as they are.
                    if (priorityList[i].downloadStatus == DownloadStatus.Downloading)
                    {
                        AbortRequest(priorityList[i]);
                        priorityList[i].downloadStatus = DownloadStatus.Wait;
                    }
                }
            }
        }

        /// <summary>
        /// 等待状态转换为下载状态
        /// </summary>
        /// <param name="item">item.</param>
        private void WaitStateToDowloadingState(DownloadObjectItem item)
        {
            Debug.Log(string.Format("Download big file, file tip is {0}; name is {1}; url is {2}.", item.tip, item.itemName, item.url[0]));
            item.downloadStatus = DownloadStatus.Downloading;
            // Records the current byte total and time as the starting point stored in
            // lastTotalLength and lastUpdateDateTime each time the item (re)starts.
            item.lastTotalLength = item.CurrentDownLoadLen();
            item.lastUpdateDateTime = DateTime.Now.ToFileTime();
            // The status is set to Downloading before the request starts, so a scheduling pass
            // started from a callback during the request counts this item as running.
            CreateRequest(item);
            OnObjectStatusChange(item);
        }

        /// <summary>
        /// 根据状态从正确的dic中移除该项目
        /// </summary>
        /// <param name="item">删除对象</param>
        private void RemoveObjectItem(DownloadObjectItem item)
        {
            // Complete items are removed from the completed dictionary and all others from the
            // downloading dictionary, by the item's uniqueId.
            if (item.downloadStatus == DownloadStatus.Complete)
            {
                RemoveItemForDic(_dicDownloaded, item);
            }
            else
            {
                RemoveItemForDic(_dicDownloading, item);
            }
        }

        /// <summary>
        /// 根据Dic得到
        /// </summary>
        /// <returns><c>true</c>, if item for dic was removeed, <c>false</c> otherwise.</returns>
        private bool RemoveItemForDic(Dictionary<int, DownloadObjectItem> dic, DownloadObjectItem removeItem)
        {
            bool result = false;
            // Returns true only when an entry with the item's uniqueId existed and was removed.
            if (dic.ContainsKey(removeItem.uniqueId))
            {
                dic.Remove(removeItem.uniqueId);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 重置数据下载进度
        /// </summary>
        /// <param name="item">item.</param>
        private void ResetDownloadProgressData(DownloadObjectItem item)
        {
            // Byte counts and fractions are zeroed but downloadLength is kept, so a later response
            // reporting a different total still fails the size check in OnDownloadObjectProgress.
            item.totalProgress = 0;
            if (item.progress != null)
            {
                for (int i = 0; i < item.progress.Count; i++)
                {
                    item.progress[i] = 0;
                }
            }
            if (item.downloaded != null)
            {
                for (int i = 0; i < item.downloaded.Count; i++)
                {
                    item.downloaded[i] = 0;
                }
            }
            // Files must go as well, since zeroed counts with old bytes on disk would fail
            // IsDownloadError or append onto stale data.
            DeleteOldFile(item);
        }

        /// <summary>
        /// 删除旧的文件
        /// </summary>
        /// <param name="item">item.</param>
        private void DeleteOldFile(DownloadObjectItem item)
        {
            if (item != null && item.fileSavePath != null)
            {
                try
                {
                    // The try wraps the whole loop, so one failed delete skips the remaining
                    // paths, and the failure is logged without details.
                    for (int i = 0; i < item.fileSavePath.Count; i++)
                    {
                        if (File.Exists(item.fileSavePath[i]))
                        {
                            File.Delete(item.fileSavePath[i]);
                        }
                    }
                }
                catch
                {
                    Debug.LogError("Delete old file exception");
                }
            }
            // The resume record is deleted whether or not the file deletes succeeded.
            RecordDownload.DeleteResumeDownloadJson(item);
        }

        /// <summary>
        /// 创建一个下载请求
        /// </summary>
        /// <param name="item">item.</param>
        private void CreateRequest(DownloadObjectItem item)
        {
            // Connects the item's parts to this manager's two callbacks, which both look the item
            // up again by uniqueId, before starting.
            item.CreateDownThread(OnDownloadObjectComplete, OnDownloadObjectProgress);
            item.StartDownload();

            if (SetDownloadStateEvent != null) SetDownloadStateEvent(true);
        }

        /// <summary>
        /// 下载大文件
        /// </summary>
        /// <returns>HTTPRequest.</returns>
        /// <param name="url">URL.</param>
        /// <param name="fileSavePath">File save path.</param>
        /// <param name="callback">回调.</param>
        /// <param name="downloadProgress">下载进度.</param>
        public HTTPRequest CDownloadBigFile(string url, string fileSavePath, NetworkModule.OnDownloadBigFileComplete callback, NetworkModule.OnDownloadBigFileProgress downloadProgress, int downloaded = 0, int index = 0)
        {
            // An empty or null URL throws; a negative resume offset is treated as 0.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("url");
            }

            if (downloaded < 0)
                downloaded = 0;
            MathMethods.GetNonce();
            Uri uri = new Uri(url);

            // These locals are captured by the callback below and persist across its calls for
            // this one request, since a streaming request calls it once per batch of fragments.
            int dataLength = 0;
            bool isGetDataLength = false;

            int currentDownloaded = 0;
            bool writeFailed = false;
            string directory = Path.GetDirectoryName(fileSavePath);
            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Get, (HTTPRequest req, HTTPResponse resp) =>
            {
                // 判断下载的情况如果是异常中断可以重置值
                if (req.State == HTTPRequestStates.Error)
                {
                    // 设置起始值
                    if (downloadProgress != null)
                    {
                        // On a failed request the last known counts are reported once more, with
                        // the request state, so the caller can store the bytes reached before the
                        // failure.
                        downloadProgress(index, downloaded + currentDownloaded, downloaded + dataLength);
                    }
                }
                if (resp != null && resp.IsSuccess)
                {
                    if (!isGetDataLength)
                    {
                        // Content-Length is parsed from the first successful callback only; for a
                        // ranged response it is the remaining size, not the whole file. If it is
                        // missing or not an int, dataLength stays 0 and parsing is tried again on
                        // the next callback.
                        if (int.TryParse(resp.GetFirstHeaderValue("content-length"), out dataLength))
                        {
                            isGetDataLength = true;
                        }
                        // A resume offset with no Content-Range in the reply means the server sent
                        // the whole file from byte 0, so the partial file is deleted and the
                        // offset reset, so that appending does not duplicate the start.
                        if (downloaded > 0 && resp.GetRange() == null)
                        {
                            try
                            {
                                if (File.Exists(fileSavePath))
                                {
                                    File.Delete(fileSavePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                Debug.LogError(ex);
                            }
                            downloaded = 0;
                            Debug.LogError($"不支持断点续传，下载地址：{url}  保存路径：{fileSavePath}");
                        }
                    }

                    List<byte[]> stream = resp.GetStreamedFragments();
                    // 判断下载的情况
                    if (stream != null && !writeFailed)
                    {
                        try
                        {
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }
                            // FileMode.Append opens or creates the file and writes after any bytes
                            // from an earlier attempt; FileShare.Read lets other code read the
                            // file meanwhile.
                            using (FileStream fs = new FileStream(fileSavePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                            {
                                foreach (byte[] item in stream)
                                {
                                    fs.Write(item, 0, item.Length);
                                }
                            }
                            // Bytes are counted only after the whole batch is written, so
                            // currentDownloaded never includes data from a batch that failed to
                            // write.
                            foreach (byte[] item in stream)
                            {
                                currentDownloaded += item.Length;
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.LogError(ex);
                            // After a write failure no more data is written and no completion is
                            // reported for this request, though progress is still reported.
                            writeFailed = true;
                        }
                    }

                    if (downloadProgress != null)
                    {
                        // Totals include the resume offset. Example: an offset of 1000 and a
                        // Content-Length of 3000, with 2048 bytes received, reports (2048 + 1000 =
                        // 3048, 1000 + 3000 = 4000), which OnDownloadObjectProgress turns into
                        // about 0.76.
                        downloadProgress(index, downloaded + currentDownloaded, downloaded + dataLength);
                    }

                    bool completeCallback = false;
                    if (!writeFailed && resp.IsStreamingFinished)
                    {
                        // The offset appears on both sides, so this holds exactly when the bytes
                        // received in this request equal the parsed Content-Length.
                        if (downloaded + currentDownloaded == downloaded + dataLength)
                        {
                            if (callback != null)
                            {
                                callback(index);
                                completeCallback = true;
                            }
                        }
                    }

                    // 有时 stream chunk 回调不到最后，判断状态
                    if (req.State == HTTPRequestStates.Finished && !completeCallback && callback != null && !writeFailed && currentDownloaded >= dataLength)
                    {
                        callback(index);
                    }
                }
            });

            // Streaming delivers the body in fragments of StreamFragmentSize bytes (4096 here) to
            // the callback, rather than buffering the whole file in memory.
            request.UseStreaming = true;
            request.StreamFragmentSize = 4 * 1024; // 4 kb
            request.DisableCache = true; // already saving to a file, so turn off caching

            if (downloaded > 0)
            {
                // Asks the server for bytes from the offset onward; the check on the first
                // response above handles servers that ignore the range.
                request.SetRangeHeader(downloaded);
            }
            request.Send();
            return request;
        }

        /// <summary>
        /// 测试当前资源的下载错误
        /// </summary>
        /// <returns>The testing.</returns>
        /// <param name="item">Item.</param>
        private bool TimingTesting(DownloadObjectItem item)
        {
            bool isDownloadFile = false;
            // A mismatch between recorded byte counts and the files on disk fails the item via
            // OnObjectError and returns true.
            if (IsDownloadError(item))
            {
                OnObjectError(item);
                isDownloadFile = true;
                Debug.LogError($"Download Error: The downloaded file is incorrect. Item's name is [{item.itemName}].");
            }
            // The record is saved on both outcomes, so a failed item's counts are also kept.
            RecordDownload.Save(item);
            return isDownloadFile;
        }

        /// <summary>
        /// 获取唯一标识
        /// </summary>
        /// <returns>The unique identifier.</returns>
        private static int GetUniqueId()
        {
            // Wraps instead of overflowing: at int.MaxValue the counter resets and the next id is
            // 1, so 0 is never issued. An id could repeat only after about two billion calls.
            if (m_uniqueId == int.MaxValue)
            {
                m_uniqueId = 0;
            }
            return ++m_uniqueId;
        }
    }
}
