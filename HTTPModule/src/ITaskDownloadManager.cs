/// <summary>
/// Contract for a task-based downloader: starting a task returns its id, which pause, delete and
/// cache-file lookup then take.
/// </summary>
interface ITaskDownloadManager
{
    //开始传入一个下载的任务
    //返回该任务的id
    string StartTask(NDDownloadTask task);

    //暂停某个任务(任务ID)
    void PauseTask(string taskId);

    //删除某个任务
    void DeleteTask(string taskId);

    //显示所有任务
    System.Collections.Generic.List<NDDownloadTask> GetSavedTaskList();

    System.Collections.Generic.Dictionary<System.Uri, string> GetCacheFile(string TaskId);
}
