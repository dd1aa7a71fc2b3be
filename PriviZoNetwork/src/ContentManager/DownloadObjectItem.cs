/*
 * Holds the state of one download job made of several files, kept as parallel per-file lists (url,
 * fileSavePath, downloaded, downloadLength, progress) that share an index. CreateDownThread builds
 * one DownloadThread per URL and queues them in DownloadThreads. StartDownload takes the first one
 * off the queue and starts it, and each thread's completion callback starts the next, so the files
 * download one after another. When the queue is empty, a completion callback reports the whole
 * item through downLoadComplete. AbortAll stops the running thread and discards the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;

namespace PriviZo.Network.ContentManager
{
    public class DownloadObjectItem
    {
        /// <summary>
        /// Passed back to both callbacks in place of the item itself; RecordDownload's conversion
        /// to a record does not carry it over.
        /// </summary>
        public int uniqueId;
        /// <summary>
        /// 下载文件名
        /// </summary>
        public string itemName;
        /// <summary>
        /// 下载状态
        /// </summary>
        public DownloadStatus downloadStatus;
        /// <summary>
        /// 开始下载的时间
        /// </summary>
        public long startDownloadTime;

        /// <summary>
        /// 唯一标识符
        /// </summary>
        public string identifier;

        /// <summary>
        /// 总下载进度
        /// </summary>
        public float totalProgress;

        /// <summary>
        /// 自定义参数
        /// </summary>
        public object customParam;

        /// <summary>
        /// 提示
        /// </summary>
        public string tip;

        /// <summary>
        /// 下载线程
        /// </summary>
        [JsonIgnore]
        public List<DownloadThread> DownloadThreads;
        /// <summary>
        /// The thread now running; it has already been removed from DownloadThreads, so AbortAll
        /// aborts it separately.
        /// </summary>
        [JsonIgnore]
        private DownloadThread _currentDownloadThread;

        /// <summary>
        /// 下载文件优先级
        /// </summary>
        public DownloadPriority downloadPriority;
        /// <summary>
        /// 下载地址
        /// </summary>
        public List<string> url;

        /// <summary>
        /// 下载进度
        /// </summary> 
        public List<float> progress;

        /// <summary>
        /// 已经下载的字节数
        /// </summary>
        public List<int> downloaded;

        /// <summary>
        /// 文件总长度
        /// </summary>
        public List<int> downloadLength;

        /// <summary>
        /// 文件保存路径
        /// </summary>
        public List<string> fileSavePath;
        /// <summary>
        /// 子分类
        /// </summary>
        public string subCategory;
        /// <summary>
        /// 封面地址
        /// </summary>
        public string coverUrl;
        public string TitleName;

        //上次更新日期
        public long lastUpdateDateTime;

        /// <summary>
        /// 记录上次下载长度，如果中途服务器更新文件，则会造成实际长度和元数据不匹配，导致下载失败
        /// </summary>
        public long lastTotalLength;
        public long finishTime;
        public string formatType;
        public bool ignoreDownloaded;

        /// <summary>
        /// 已经下载的总长度
        /// </summary>
        /// <returns></returns>
        public long CurrentDownLoadLen()
        {
            // Sums into a long so several int byte counts can total more than int range; a null
            // list gives 0.
            long down = 0;
            if (null != downloaded)
            {
                foreach (int item in downloaded)
                {
                    down += item;
                }
            }
            return down;
        }

        /// <summary>
        /// 总长度
        /// </summary>
        /// <returns></returns>
        public long TotalDownloadLength()
        {
            if (null == downloadLength)
            {
                return 0;
            }
            // Same summing as CurrentDownLoadLen but over expected lengths, e.g. lengths [100, 80]
            // give 180 against downloaded [100, 20] giving 120.
            long total = 0;
            foreach (int item in downloadLength)
            {
                total += item;
            }
            return total;
        }

        /// <summary> 
        /// 下载完成时间 
        /// </summary> 
        [JsonIgnore]
        public DateTime FinishTime => DateTime.FromFileTime(finishTime);

        /// <summary>
        /// Both stored times are Windows file times that DateTime.FromFileTime converts to local
        /// time; 0 gives the file-time epoch and a negative value throws.
        /// </summary>
        [JsonIgnore]
        public DateTime StartTime => DateTime.FromFileTime(startDownloadTime);

        /// <summary>
        /// Expects fileSavePath and downloaded to have at least url.Count entries, since each index
        /// i reads all three; new threads are appended after any already queued.
        /// </summary>
        public void CreateDownThread(HttpDownloadBigFileManager.OnDownloadObjectCompleteDelegate downLoadComplete, HttpDownloadBigFileManager.OnDownloadObjectProgressDelegate downloadObjectProgress)
        {
            if (null == DownloadThreads)
            {
                DownloadThreads = new List<DownloadThread>();
            }
            for (int i = 0; i < url.Count; i++)
            {
                //创建下载数据包
                DownloadUrlClass urlInfo = new DownloadUrlClass();
                urlInfo.url = url[i];
                urlInfo.fileSavePath = fileSavePath[i];
                urlInfo.downloaded = downloaded[i];
                urlInfo.index = i;
                urlInfo.ignoreDownloaded = ignoreDownloaded;
                //创建下载线程
                DownloadThread thread = new DownloadThread((objectItem, index) =>
                {
                    // Completion callback: takes the next queued thread and makes it current, and
                    // only when none remain reports the item complete. With three URLs,
                    // StartDownload runs thread 0, its completion starts 1, 1 starts 2, and 2's
                    // completion finds the queue empty.
                    if (DownloadThreads.Count > 0)
                    {
                        DownloadThread newDownloadThread = DownloadThreads[0];
                        DownloadThreads.RemoveAt(0);
                        _currentDownloadThread = newDownloadThread;
                        newDownloadThread.BeginDownloadFiles();
                    }
                    else
                    {
                        Debug.LogWarning("真的下载完成");
                        downLoadComplete(objectItem.uniqueId, index);
                    }
                },
                (objectItem, index, download, length, states) =>
                {
                    // Progress is forwarded unchanged except that the item is replaced by its
                    // uniqueId.
                    downloadObjectProgress(objectItem.uniqueId, index, download, length, states);
                }, urlInfo, this);
                DownloadThreads.Add(thread);
            }
        }

        public bool StartDownload()
        {
            // False when CreateDownThread was never called, built no threads from an empty url
            // list, or the queue was already used up or cleared.
            if (null == DownloadThreads || DownloadThreads.Count <= 0)
                return false;
            // Removing the thread before starting it keeps DownloadThreads as the pending queue
            // that the completion callback reads.
            _currentDownloadThread = DownloadThreads[0];
            DownloadThreads.RemoveAt(0);
            _currentDownloadThread.BeginDownloadFiles();
            return true;
        }

        public void AbortAll()
        {
            // Clearing the list afterwards means StartDownload returns false until threads are
            // created again.
            _currentDownloadThread?.Abort();
            if (null != DownloadThreads)
            {
                foreach (var item in DownloadThreads)
                {
                    item.Abort();
                }
                DownloadThreads.Clear();
            }
        }
    }
}
