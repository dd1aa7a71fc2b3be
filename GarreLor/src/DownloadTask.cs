/*
 * Tracks download tasks and their progress. A TaskItem groups the per-resource ResDownloadTask
 * entries under one task id and owns a ProgressGet, which holds the running ProgressData and the
 * listeners fed from it. Each TaskItem subscribes its speed update to NetSpeedTask's event when
 * constructed and unsubscribes once its status reaches a final state. That happens only through
 * ChangeTaskItem or RemoveEventThing. TaskResult is a public pairing of a state and its progress
 * data.
 */
using System;
using System.Collections.Generic;

namespace GarreLor
{
    public class TaskResult
    {
        public ResDownloadStatus TaskState;

        public ProgressData TaskProgress;

        public TaskResult()
        {
            // A new result reports UnKnow with zeroed progress until it is filled in.
            TaskState = ResDownloadStatus.UnKnow;
            TaskProgress = new ProgressData();
        }
    }

    internal class ResDownloadTask
    {
        public ResDownloadStatus Status;  //当前状态

        public string ID;//当前请求的资源的ID

        /// <summary>
        /// 当前短链请求的cs下载类实例
        /// </summary>
        public HTTPClient.Module.NDCsHttpRequest CsDownLoadRequest;

        public ResParameter ResParamenterGet; //获取资源服务器到本地的数据
        public double downloadedBytes;

        public ResDownloadTask(string id)
        {
            ID = id;
            // Every resource task starts in Request.
            Status = ResDownloadStatus.Request;
            ResParamenterGet = new ResParameter();
            downloadedBytes = 0;
        }

        public void UpdateResDownloadStatus(ResDownloadStatus newStatu)
        {
            Status = newStatu;
        }

        public void AddNDCsHttpRequest(HTTPClient.Module.NDCsHttpRequest csRequest)
        {
            CsDownLoadRequest = csRequest;
        }

        public void AbortNDCsHttpRequest()
        {
            // The null-conditional calls make abort and cache clearing no-ops until a request has
            // been attached with AddNDCsHttpRequest.
            CsDownLoadRequest?.Abort();
        }

        public void ClearCsCache()
        {
            CsDownLoadRequest?.ClearCache();
        }
    }

    public class ProgressData
    {
        public double downloadedBytes; //当前下载的字节
        public double totalDownloadedBytes;//总字节数
        public double progress;
        //计算当前秒的价格下载数据
        internal double oldDatas;
        internal double everySecondDatas;

        public ProgressData()
        {
            downloadedBytes = 0;
            totalDownloadedBytes = 0;
            progress = 0;
        }

        /// <summary>
        /// Returns the bytes gained since the previous call and moves the baseline forward.
        /// Example: downloadedBytes 5000 with oldDatas 3000 returns 2000 and leaves oldDatas at
        /// 5000; if downloadedBytes drops, the result is negative.
        /// </summary>
        internal double GetSecondBytes()
        {
            everySecondDatas = downloadedBytes - oldDatas;
            oldDatas = downloadedBytes;
            return everySecondDatas;
        }
    }

    internal class ProgressGet
    {
        public InterFaceType InterfaceTypeGet;

        public ProgressData DataBytes;
        /// <summary>
        /// 单个下载的进度回调
        /// </summary>
        public Action<DownloadProgress> SingledownLoadProgress;
        /// <summary>
        /// 预请求的下载进度监听
        /// </summary>
        public Action<ProgressData> PreProgressAction;
        /// <summary>
        /// 批量资源进度
        /// </summary>
        public Action<float> BatchDownLoadProgress;
        /// <summary>
        /// 添加进度的回调监听
        /// </summary>
        public Action<ProgressData> AddProgressListener;
        /// <summary>
        /// 添加网速的回调监听
        /// </summary>
        public Action<double> AddNetSpeedListener;
        public ProgressGet()
        {
            DataBytes = new ProgressData();
        }
        public void UpdateAddListenerProgress()
        {
            AddProgressListener?.Invoke(DataBytes);
        }

        public void SuccessProgress()
        {
            // When the total is still 0, downloadedBytes is left as it is and only progress is
            // forced to 1.
            if (DataBytes.totalDownloadedBytes != 0)
            {
                DataBytes.downloadedBytes = DataBytes.totalDownloadedBytes;
            }
            DataBytes.progress = 1.0f;
        }
        //网速计算
        private double datas;
        /// <summary>
        /// TaskItem subscribes this to NetSpeedTask's UpdateNetSpeedEvent, so each event reports
        /// the bytes gained since the previous one to the speed listener.
        /// </summary>
        public void UpdateNetSpeedProgress()
        {
            datas = DataBytes.GetSecondBytes();
            AddNetSpeedListener?.Invoke(datas);
            datas = 0;
        }
    }

    internal class TaskItem
    {
        public ResDownloadStatus Status;  //当前状态

        public string TaskID;

        public List<ResDownloadTask> ResTasks; //任务

        public ProgressGet GetProgress;

        public Action<ResDownloadStatus> AddTaskStatusListener;

        public TaskItem(string taskID)
        {
            TaskID = taskID;
            Status = ResDownloadStatus.Request;
            ResTasks = new List<ResDownloadTask>();
            GetProgress = new ProgressGet();
            // Subscribes the progress object's speed update; RemoveEventThing takes it off again
            // when the status becomes final.
            NetSpeedTask.Instance.UpdateNetSpeedEvent += GetProgress.UpdateNetSpeedProgress;
        }

        /// <summary>
        /// Aborts only the HTTP requests; Status and the listeners are not touched here.
        /// </summary>
        public void AbortTaskItem()
        {
            for (int i = 0; i < ResTasks.Count; i++)
            {
                ResTasks[i].AbortNDCsHttpRequest();
            }
        }
        public void ChangeTaskItem(ResDownloadStatus status)
        {
            // The listener is notified before the event is detached, so it sees the new status
            // while speed updates are still attached.
            Status = status;
            AddTaskStatusListener?.Invoke(Status);
            RemoveEventThing();
        }

        public void RemoveEventThing()
        {
            // Request and any other unlisted state keep the subscription. Removing a handler that
            // is not attached does nothing for a C# event, so repeating a final status has no
            // further effect.
            switch (Status)
            {
                case ResDownloadStatus.UnKnow:
                case ResDownloadStatus.Failded:
                case ResDownloadStatus.Success:
                case ResDownloadStatus.Stop:
                    NetSpeedTask.Instance.UpdateNetSpeedEvent -= GetProgress.UpdateNetSpeedProgress;
                    break;
            }
        }


        public void UpdateListenerTaskStatus()
        {
            AddTaskStatusListener?.Invoke(Status);
        }

        public void ClearCsCache()
        {
            for (int i = 0; i < ResTasks.Count; i++)
            {
                ResTasks[i].ClearCsCache();
            }
        }
    }
}
