using System;
using System.IO;
using UniRx;

namespace EltaTix
{
    /// <summary>
    /// 日志上传：the log files of the log directory would go to a log server, but none is named
    /// to this editor, so with log files the upload is reported failed; without any,
    /// UpLoadNoneEvent. The outcome is reported on the main thread.
    /// </summary>
    public class UserOperationLog
    {
        public event Action UpLoadSuccessEvent;
        public event Action UpLoadFailedEvent;
        public event Action UpLoadNoneEvent;

        public void UploadFile(string version)
        {
            string logDirectory = LogHelper.GetLogDirectory();
            Observable.Start(() => HasLogs(logDirectory)).ObserveOnMainThread().Subscribe(hasLogs =>
            {
                if (hasLogs)
                {
                    LogHelper.LogError("No log server to upload the logs of version " + version + " to");
                }
                Action handler = hasLogs ? UpLoadFailedEvent : UpLoadNoneEvent;
                if (handler != null)
                {
                    handler();
                }
            });
        }

        private static bool HasLogs(string logDirectory)
        {
            return !string.IsNullOrEmpty(logDirectory) && Directory.Exists(logDirectory) && Directory.GetFiles(logDirectory, "*.log").Length > 0;
        }
    }
}
