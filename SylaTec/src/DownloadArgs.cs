/*
 * Serializable state of one resumable download: source URL, target file, bytes already written,
 * expected total length and a free custom string. The JSON-ignored members hold the live request
 * and the callbacks it raises.
 */
using Newtonsoft.Json;
using System;

namespace SylaTec
{
    public class DownloadArgs
    {
        public string identifier;
        public string url;
        public string savePath;
        public int downloaded;
        public int length;
        public string custom;


        [JsonIgnore]
        private DownloadRequest _downloadRequest;

        [JsonIgnore]
        public DownloadRequest DownloadRequest
        {
            get => _downloadRequest;
            set
            {
                // Replacing the request aborts the previous one before storing the new value.
                _downloadRequest?.Abort(); _downloadRequest = value;
            }
        }


        [JsonIgnore]
        public Action<DownloadArgs> OnDownloadProgress;
        [JsonIgnore]
        public Action<DownloadArgs> OnDownloadCompleted;

        /// <summary>
        /// 当前下载进度 [0,1]，总长度未知时为0
        /// </summary>
        public float progress
        {
            get
            {
                if (length == 0) //未知总长度
                {
                    return 0;
                }
                // Clamps overruns, so downloaded 5000 of length 4096 reports 1.
                if (downloaded >= length)
                {
                    return 1;
                }
                return (float)downloaded / length;
            }
        }
    }
}
