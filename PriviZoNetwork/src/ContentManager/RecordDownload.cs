/*
 * Persists download jobs as one JSON file per identifier in the record directory and keeps an
 * in-memory list of finished records. Init stores the two directory paths on
 * HttpDownloadBigFileManager and loads every record file. It splits the records into finished ones
 * and unfinished items marked Pause or Error, hands both lists to the manager, and then drops the
 * unfinished list. Save converts a live DownloadObjectItem into a RecordDownloadInfo, refreshes
 * the finished list when the job is complete, and then rewrites the file. IsDownloaded and
 * GetRecordDownloadInfo read only the finished list, so they find nothing until Init or Save has
 * filled it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BestHTTP;
using Debug = UnityEngine.Debug;


namespace PriviZo.Network.ContentManager
{
    /// <summary>
    /// Serializable snapshot of a DownloadObjectItem; the array fields are per file and aligned by
    /// index, and status, thread queue and per-file progress are not part of it.
    /// </summary>
    [Serializable]
    public class RecordDownloadInfo
    {
        //资源唯一标识符
        public string identifier;
        /// <summary>
        /// 下载文件名
        /// </summary>
        public string itemName;
        public string tip;
        /// <summary>
        /// 下载进度
        /// </summary>
        public float totalProgress;

        /// <summary>
        /// 下载文件的优先级
        /// </summary> 
        public DownloadPriority downloadPriority;

        /// <summary>
        /// One URL per file, matched by index with downloaded, downloadLength and savePath.
        /// </summary>
        public string[] url;

        /// <summary>
        /// 已经下载的字节数
        /// </summary>
        public int[] downloaded;

        /// <summary>
        /// 文件总长度
        /// </summary>
        public int[] downloadLength;

        /// <summary>
        /// 文件保存路径
        /// </summary>
        public string[] savePath;

        /// <summary>
        /// 附加路径
        /// </summary>
        public string[] additionalPath;
        /// <summary>
        /// 封面
        /// </summary>
        public string coverUrl;

        /// <summary>
        /// 下载完成的时间
        /// </summary>
        public long finishTime;
        /// <summary>
        /// 子分类
        /// </summary>
        public string subCategory;

        /// <summary>
        /// 标题名称
        /// </summary>
        public string TitleName;

        public string formatType;

        public long lastTotalLength;
        //上次更新时间
        public long lastUpdateDateTime;

        public bool ignoreDownloaded;
    }

    public class RecordDownload
    {
        /// <summary>
        /// 已经下载完毕的列表
        /// </summary> 
        private static List<RecordDownloadInfo> _listDownloaded = new List<RecordDownloadInfo>();
        //下载内未完成的资源列表
        private static List<DownloadObjectItem> _listDontDownload = new List<DownloadObjectItem>();
        /// <summary>
        /// The paths must be set before ThreadInit because LoadAll reads
        /// RecordDownloadDirectoryPath. After the hand-off the unfinished list is set to null, so
        /// RmoveFromDownload does nothing from then on.
        /// </summary>
        public static void Init(string recordDownloadDirectoryPath, string resourcesDirectoryPath)
        {
            HttpDownloadBigFileManager.RecordDownloadDirectoryPath = recordDownloadDirectoryPath;
            HttpDownloadBigFileManager.ResourcesDirectoryPath = resourcesDirectoryPath;
            ThreadInit();
            HttpDownloadBigFileManager.Instance.InitLoad(_listDontDownload);
            HttpDownloadBigFileManager.Instance.InitDownloadFinishData(_listDownloaded);
            _listDontDownload = null;
        }

        private static void ThreadInit()
        {
            LoadAll(out _listDontDownload, out _listDownloaded);
        }
        /// <summary>
        /// Returns false for a null item without writing; otherwise the result is that of the file
        /// write.
        /// </summary>
        public static bool Save(DownloadObjectItem downloadItem)
        {
            if (null == downloadItem)
                return false;
            RecordDownloadInfo recordInfo = ConverDownloadItemToInfo(downloadItem);
            // A complete job that is not in Error state replaces any finished record with the same
            // identifier or is added as new. Incomplete or failed jobs are only written to disk
            // and never enter the finished list.
            if (DownloadStatus.Error != downloadItem.downloadStatus && IsDownloadComplete(recordInfo))
            {
                bool result = false;
                for (int i = 0; i < _listDownloaded.Count; i++)
                {
                    if (_listDownloaded[i].identifier == recordInfo.identifier)
                    {
                        result = true;
                        // ConverDownloadItemToInfo never sets additionalPath, so the value stored
                        // by Additional is carried over from the old record before that record is
                        // replaced.
                        recordInfo.additionalPath = _listDownloaded[i].additionalPath;
                        // Remove then Add moves the updated record to the end of the list; the
                        // loop stops at the first match.
                        _listDownloaded.Remove(_listDownloaded[i]);
                        _listDownloaded.Add(recordInfo);
                        break;
                    }
                }
                if (!result)
                {
                    _listDownloaded.Add(recordInfo);
                }
            }
            return Save(recordInfo);
        }

        public static bool Save(RecordDownloadInfo recordInfo)
        {
            // The file name comes from the identifier alone, so saving the same identifier again
            // overwrites the earlier file.
            string recordInfoJsonPath = Path.Combine(HttpDownloadBigFileManager.RecordDownloadDirectoryPath, JsonName(recordInfo));
            return RecordDownloadJson.WriteJson(recordInfoJsonPath, recordInfo);
        }

        public static RecordDownloadInfo Load(string resumeDownloadJsonPath)
        {
            RecordDownloadInfo downloadInfo;
            // A missing file or one that fails to parse gives null instead of throwing.
            if (File.Exists(resumeDownloadJsonPath) && RecordDownloadJson.LoadJson(resumeDownloadJsonPath, out downloadInfo))
                return downloadInfo;
            return null;
        }

        public static RecordDownloadInfo GetRecordDownloadInfo(string identifier)
        {
            if (null != _listDownloaded)
            {
                // Returns the first finished record with this identifier, or null; unfinished jobs
                // are not found here.
                for (int i = 0; i < _listDownloaded.Count; i++)
                {
                    var downloadRecord = _listDownloaded[i];
                    if (downloadRecord.identifier == identifier)
                        return downloadRecord;
                }
            }
            return null;
        }

        public static void Additional(string identifier, string[] additionalPath)
        {
            // Only a finished record can take additional paths; an unknown identifier is ignored
            // and nothing is written.
            if (string.IsNullOrEmpty(identifier))
                return;
            for (int i = 0; i < _listDownloaded.Count; i++)
            {
                var downloadRecord = _listDownloaded[i];
                if (downloadRecord.identifier == identifier)
                {
                    downloadRecord.additionalPath = additionalPath;
                    // Rewrites the record's file so the paths survive a restart, when LoadAll
                    // reads them back.
                    Save(downloadRecord);
                    return;
                }
            }
        }

        public static void DeleteResumeDownloadJson(DownloadObjectItem downloadItem)
        {
            if (null != downloadItem)
            {
                // Uses the same identifier-based name as Save, so it removes the file Save wrote.
                // Delete errors are logged and swallowed, and neither in-memory list changes.
                string jsonPath = Path.Combine(HttpDownloadBigFileManager.RecordDownloadDirectoryPath, JsonName(downloadItem));
                try
                {
                    if (File.Exists(jsonPath))
                    {
                        File.Delete(jsonPath);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        public static void RmoveFromDownload(DownloadObjectItem downloadItem)
        {
            if (null != _listDontDownload)
            {
                // Removes every queued item that has the same identifier.
                _listDontDownload.RemoveAll(item => { return item.identifier == downloadItem.identifier; });
            }
        }
        /// <summary>
        /// 是否下载完毕
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public static bool IsDownloaded(string identifier)
        {
            if (string.IsNullOrEmpty(identifier))
                return false;
            for (int i = 0; i < _listDownloaded.Count; i++)
            {
                if (_listDownloaded[i].identifier == identifier)
                {
                    // The first record with the identifier decides: it must pass the completeness
                    // check and must not be reported as failed by
                    // HttpDownloadBigFileManager.IsDownloadError.
                    return IsDownloadComplete(_listDownloaded[i]) && !HttpDownloadBigFileManager.IsDownloadError(_listDownloaded[i]);
                }
            }
            return false;
        }
        private static void LoadAll(out List<DownloadObjectItem> listDontDownload, out List<RecordDownloadInfo> listDownloaded)

        {
            listDontDownload = new List<DownloadObjectItem>();
            listDownloaded = new List<RecordDownloadInfo>();
            // The directory is made on the first start. A file that fails to load is logged and
            // skipped, so one bad record does not stop the rest.
            Directory.CreateDirectory(HttpDownloadBigFileManager.RecordDownloadDirectoryPath);
            // Only .json files directly in the directory are read; subdirectories are not
            // searched.
            string[] listJsonPath = Directory.GetFiles(HttpDownloadBigFileManager.RecordDownloadDirectoryPath, "*.json");
            for (int i = 0; i < listJsonPath.Length; i++)
            {
                try
                {
                    RecordDownloadInfo downloadInfo = Load(listJsonPath[i]);
                    if (null == downloadInfo)
                        continue;
                    // A finished record stays a RecordDownloadInfo. Anything else becomes a
                    // DownloadObjectItem to be started again, paused unless the manager reports it
                    // as failed.
                    if (IsDownloadComplete(downloadInfo))
                    {
                        listDownloaded.Add(downloadInfo);
                    }
                    else
                    {
                        DownloadObjectItem downloadItem = ConverDownloadInfoToItem(downloadInfo);
                        if (HttpDownloadBigFileManager.IsDownloadError(downloadInfo))
                        {
                            downloadItem.downloadStatus = DownloadStatus.Error;
                        }
                        else
                        {
                            downloadItem.downloadStatus = DownloadStatus.Pause;
                        }
                        listDontDownload.Add(downloadItem);
                    }
                }
                catch (Exception e)
                {
                    // Logs the file's position and path before the exception so the bad record can
                    // be found.
                    LogHelper.LogError($"{i},{listJsonPath[i]}");
                    LogHelper.LogError(e, "");
                }
            }

        }

        /// <summary>
        /// A record is complete only when both arrays exist, have the same length, every file's
        /// downloaded count has reached its length, and totalProgress is about 1. Lengths [100, 50]
        /// with downloaded [100, 50] and totalProgress 1 pass; downloaded [100, 49] fails. Null
        /// arrays give false, and mismatched lengths are logged and give false.
        /// </summary>
        private static bool IsDownloadComplete(RecordDownloadInfo recordInfo)
        {
            bool complete = false;
            if (null != recordInfo.downloadLength && null != recordInfo.downloaded)
            {
                if (recordInfo.downloadLength.Length == recordInfo.downloaded.Length)
                {
                    complete = true;
                    for (int i = 0; i < recordInfo.downloadLength.Length; i++)
                    {
                        if (recordInfo.downloadLength[i] > recordInfo.downloaded[i])
                        {
                            complete = false;
                            break;
                        }
                    }
                }
                else
                {
                    Debug.LogError("Resume Download：downloaded list length not equal downloadLength list.");
                }
            }
            // Byte counts alone are not enough; a stored totalProgress below 1 still makes the
            // record incomplete.
            return complete && Mathf.Approximately(recordInfo.totalProgress, 1);
        }

        /// <summary>
        /// Both overloads must build the same name so that Save and DeleteResumeDownloadJson reach
        /// the same file.
        /// </summary>
        private static string JsonName(DownloadObjectItem downloadItem)
        {
            return string.Format("{0}.json", downloadItem.identifier);
        }

        private static string JsonName(RecordDownloadInfo recordInfo)
        {
            return string.Format("{0}.json", recordInfo.identifier);
        }

        #region Helper
        /// <summary>
        /// Copies the persistent fields, turning the lists into new arrays with ToArray. uniqueId,
        /// downloadStatus, startDownloadTime, customParam, progress and the thread queue are left
        /// out, and additionalPath stays null for Save to fill from the old record.
        /// </summary>
        public static RecordDownloadInfo ConverDownloadItemToInfo(DownloadObjectItem downloadItem)
        {
            RecordDownloadInfo recordInfo = new RecordDownloadInfo();
            recordInfo.identifier = downloadItem.identifier;
            recordInfo.itemName = downloadItem.itemName;
            recordInfo.tip = downloadItem.tip;
            recordInfo.downloadPriority = downloadItem.downloadPriority;
            recordInfo.totalProgress = downloadItem.totalProgress;
            if (null != downloadItem.url)
                recordInfo.url = downloadItem.url.ToArray();
            if (null != downloadItem.downloaded)
                recordInfo.downloaded = downloadItem.downloaded.ToArray();
            if (null != downloadItem.downloadLength)
                recordInfo.downloadLength = downloadItem.downloadLength.ToArray();
            if (null != downloadItem.fileSavePath)
                recordInfo.savePath = downloadItem.fileSavePath.ToArray();
            recordInfo.coverUrl = downloadItem.coverUrl;
            recordInfo.finishTime = downloadItem.finishTime;
            recordInfo.subCategory = downloadItem.subCategory;
            recordInfo.TitleName = downloadItem.TitleName;
            recordInfo.formatType = downloadItem.formatType;
            recordInfo.lastTotalLength = downloadItem.lastTotalLength;
            recordInfo.lastUpdateDateTime = downloadItem.lastUpdateDateTime;
            recordInfo.ignoreDownloaded = downloadItem.ignoreDownloaded;
            return recordInfo;
        }

        public static DownloadObjectItem ConverDownloadInfoToItem(RecordDownloadInfo downloadInfo)
        {
            DownloadObjectItem downloadItem = new DownloadObjectItem();
            downloadItem.identifier = downloadInfo.identifier;
            downloadItem.itemName = downloadInfo.itemName;
            downloadItem.tip = downloadInfo.tip;
            downloadItem.downloadPriority = downloadInfo.downloadPriority;
            if (null != downloadInfo.url)
                downloadItem.url = new List<string>(downloadInfo.url);
            if (null != downloadInfo.downloaded)
                downloadItem.downloaded = new List<int>(downloadInfo.downloaded);
            if (null != downloadInfo.downloadLength)
                downloadItem.downloadLength = new List<int>(downloadInfo.downloadLength);
            if (null != downloadInfo.savePath)
                downloadItem.fileSavePath = new List<string>(downloadInfo.savePath);
            // Per-file progress and totalProgress are recomputed from the byte counts instead of
            // being read from the record. A file with length 0 or less adds 0 but still counts in
            // the divisor: lengths [200, 0] with downloaded [100, 0] give progress [0.5, 0] and
            // totalProgress 0.25.
            if (null != downloadInfo.downloadLength)
            {
                downloadItem.progress = new List<float>(downloadItem.downloadLength.Count);
                downloadItem.totalProgress = 0;
                for (int i = 0; i < downloadItem.downloadLength.Count; i++)
                {
                    int total = downloadItem.downloadLength[i];
                    if (total <= 0)
                    {
                        downloadItem.progress.Add(0);
                    }
                    else
                    {
                        // downloaded must have at least as many entries as downloadLength, since
                        // index i is read for every file with a positive length.
                        float progress = (float)downloadItem.downloaded[i] / total;
                        downloadItem.totalProgress = downloadItem.totalProgress + progress;
                        downloadItem.progress.Add(progress);
                    }
                }
                // Guarded so an empty length list leaves totalProgress at 0 instead of 0/0 giving
                // NaN.
                if (downloadItem.downloadLength.Count > 0)
                    downloadItem.totalProgress = downloadItem.totalProgress / downloadItem.downloadLength.Count;
            }
            // additionalPath, uniqueId and startDownloadTime are not set here, and downloadStatus
            // is left for the caller to assign.
            downloadItem.coverUrl = downloadInfo.coverUrl;
            downloadItem.finishTime = downloadInfo.finishTime;
            downloadItem.subCategory = downloadInfo.subCategory;
            downloadItem.TitleName = downloadInfo.TitleName;

            downloadItem.formatType = downloadInfo.formatType;
            downloadItem.lastTotalLength = downloadInfo.lastTotalLength;
            downloadItem.lastUpdateDateTime = downloadInfo.lastUpdateDateTime;
            downloadItem.ignoreDownloaded = downloadInfo.ignoreDownloaded;
            return downloadItem;
        }

        #endregion
    }
}
