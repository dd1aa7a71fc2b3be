using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 日志上传：the log files of the log directory go one by one to the log server
    /// ("host" in Config/LogUpload/log_server.json) as {host}/v0.1/logs?version=; the outcome is
    /// reported on the main thread. No log file: UpLoadNoneEvent; no host or a failed upload:
    /// UpLoadFailedEvent.
    /// </summary>
    public class UserOperationLog
    {
        public event Action UpLoadSuccessEvent;
        public event Action UpLoadFailedEvent;
        public event Action UpLoadNoneEvent;

        private enum Result
        {
            Success,
            Failed,
            None,
        }

        public void UploadFile(string version)
        {
            string logDirectory = LogHelper.GetLogDirectory();
            string configFile = Path.Combine(Application.streamingAssetsPath, "Config/LogUpload/log_server.json");
            Observable.Start(() => Upload(logDirectory, configFile, version)).ObserveOnMainThread().Subscribe(result =>
            {
                Action handler = result == Result.Success ? UpLoadSuccessEvent : result == Result.None ? UpLoadNoneEvent : UpLoadFailedEvent;
                if (handler != null)
                {
                    handler();
                }
            });
        }

        private static Result Upload(string logDirectory, string configFile, string version)
        {
            if (string.IsNullOrEmpty(logDirectory) || !Directory.Exists(logDirectory))
            {
                return Result.None;
            }
            string[] files = Directory.GetFiles(logDirectory, "*.log");
            if (files.Length == 0)
            {
                return Result.None;
            }
            try
            {
                string host = File.Exists(configFile) ? (string)JObject.Parse(File.ReadAllText(configFile))["host"] : null;
                if (string.IsNullOrEmpty(host))
                {
                    return Result.Failed;
                }
                string url = string.Format("{0}/v0.1/logs?version={1}", host.TrimEnd('/'), Uri.EscapeDataString(version ?? string.Empty));
                using (WebClient client = new WebClient())
                {
                    foreach (string file in files)
                    {
                        // 正在写的日志文件：先复制再上传
                        string copy = Path.GetTempFileName();
                        File.Copy(file, copy, true);
                        try
                        {
                            client.UploadFile(url, copy);
                        }
                        finally
                        {
                            File.Delete(copy);
                        }
                    }
                }
                return Result.Success;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
                return Result.Failed;
            }
        }
    }
}
