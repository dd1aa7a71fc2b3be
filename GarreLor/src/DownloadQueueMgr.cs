using System.Collections.Generic;
using HTTPClient.Module;

namespace GarreLor
{
    /// <summary>
    /// Keeps the running download tasks by task id with their requests, updates their progress
    /// and status, and aborts them all on request.
    /// </summary>
    internal class DownloadQueueMgr
    {
        private static DownloadQueueMgr m_Instance;

        public static DownloadQueueMgr Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new DownloadQueueMgr();
                }
                return m_Instance;
            }
        }

        private readonly Dictionary<string, TaskItem> m_Tasks = new Dictionary<string, TaskItem>();

        // Requests that belong to no queued task; finished ones are dropped as new ones come.
        private readonly List<NDCsHttpRequest> m_Requests = new List<NDCsHttpRequest>();

        public void AddDownLoadTask(string taskID, TaskItem taskItem)
        {
            m_Tasks[taskID] = taskItem;
        }

        public void UpdateDownloadTasks(string taskID, TaskItem taskItem)
        {
            m_Tasks[taskID] = taskItem;
        }

        public void AddCsHttpRequest(string taskID, string id, NDCsHttpRequest request)
        {
            if (request == null)
            {
                return;
            }
            TaskItem taskItem = GetTask(taskID);
            if (taskItem != null)
            {
                ResDownloadTask task = taskItem.ResTasks.Find(o => o.ID == id);
                if (task != null)
                {
                    task.AddNDCsHttpRequest(request);
                    return;
                }
            }
            m_Requests.RemoveAll(o => o.IsDone);
            m_Requests.Add(request);
        }

        /// <summary>
        /// The cached copy was handed back: the task's progress starts again from nothing.
        /// </summary>
        public void SetProgressNull(string taskID)
        {
            TaskItem taskItem = GetTask(taskID);
            if (taskItem != null)
            {
                taskItem.GetProgress.DataBytes = new ProgressData();
                taskItem.GetProgress.UpdateAddListenerProgress();
            }
        }

        public void UpdateBatchProgressBytes(string taskID, double bytes)
        {
            TaskItem taskItem = GetTask(taskID);
            if (taskItem != null)
            {
                taskItem.GetProgress.DataBytes.totalDownloadedBytes += bytes;
            }
        }

        public void UpdateBatchProgress(string taskID, string id, double totalBytes, double downloadedBytes, TaskItem taskItem)
        {
            taskItem = taskItem ?? GetTask(taskID);
            if (taskItem == null)
            {
                return;
            }
            ResDownloadTask task = taskItem.ResTasks.Find(o => o.ID == id);
            if (task != null)
            {
                task.downloadedBytes = downloadedBytes;
            }
            ProgressData data = taskItem.GetProgress.DataBytes;
            data.downloadedBytes = 0;
            foreach (ResDownloadTask t in taskItem.ResTasks)
            {
                data.downloadedBytes += t.downloadedBytes;
            }
            if (data.totalDownloadedBytes < totalBytes)
            {
                data.totalDownloadedBytes = totalBytes;
            }
            data.progress = data.totalDownloadedBytes > 0 ? data.downloadedBytes / data.totalDownloadedBytes : 0;
            NotifyProgress(taskItem);
        }

        /// <summary>
        /// Progress counted by finished files where the byte total is unknown.
        /// </summary>
        public void UpdateBatchProgressBySpecial(string taskID, int successCount, int totalCount, TaskItem taskItem)
        {
            taskItem = taskItem ?? GetTask(taskID);
            if (taskItem == null || totalCount <= 0)
            {
                return;
            }
            taskItem.GetProgress.DataBytes.progress = (double)successCount / totalCount;
            NotifyProgress(taskItem);
        }

        public void ChangeTaskState(string taskID, ResDownloadStatus status, bool success, TaskItem taskItem)
        {
            taskItem = taskItem ?? GetTask(taskID);
            if (taskItem == null)
            {
                return;
            }
            if (success)
            {
                taskItem.GetProgress.SuccessProgress();
                NotifyProgress(taskItem);
            }
            taskItem.ChangeTaskItem(status);
            if (status == ResDownloadStatus.Success || status == ResDownloadStatus.Failded || status == ResDownloadStatus.Stop)
            {
                m_Tasks.Remove(taskID);
            }
        }

        public void AbortAllTasks()
        {
            foreach (TaskItem taskItem in new List<TaskItem>(m_Tasks.Values))
            {
                taskItem.AbortTaskItem();
                taskItem.ClearCsCache();
                taskItem.ChangeTaskItem(ResDownloadStatus.Stop);
            }
            m_Tasks.Clear();
            foreach (NDCsHttpRequest request in m_Requests)
            {
                request.Abort();
                request.ClearCache();
            }
            m_Requests.Clear();
        }

        private TaskItem GetTask(string taskID)
        {
            TaskItem taskItem = null;
            if (!string.IsNullOrEmpty(taskID))
            {
                m_Tasks.TryGetValue(taskID, out taskItem);
            }
            return taskItem;
        }

        private void NotifyProgress(TaskItem taskItem)
        {
            ProgressGet progress = taskItem.GetProgress;
            progress.UpdateAddListenerProgress();
            if (progress.PreProgressAction != null)
            {
                progress.PreProgressAction(progress.DataBytes);
            }
            if (progress.BatchDownLoadProgress != null)
            {
                progress.BatchDownLoadProgress((float)progress.DataBytes.progress);
            }
        }
    }
}
