/*
 * Downloads one URL to a file with BestHTTP streaming, appending each batch of streamed fragments
 * to the save path and reporting through progress and completion callbacks. A DownloadUrlClass
 * supplies the url, the path, the bytes already on disk and an index passed back in every
 * callback. When resuming is allowed, that byte count becomes a Range request. With streaming on,
 * BestHTTP calls the finished delegate for each fragment batch as well as at the end, so byte
 * counts accumulate in fields across calls. If a resumed request gets a response without a range,
 * the partial file is deleted and the offset is reset to 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP;

namespace PriviZo.Network.ContentManager
{
    /// <summary>
    /// downloaded is the byte offset already saved. The thread changes it when resuming fails or
    /// when a request ends short.
    /// </summary>
    public class DownloadUrlClass
    {
        public string url;
        public string fileSavePath;
        public int downloaded;
        public int index;
        public bool ignoreDownloaded;
    }

    public class DownloadThread
    {
        private OnDownloadBigFileComplete _completeCallBack;
        private OnDownloadBigFileProgress _downloadProgress;
        public DownloadObjectItem Item { get; private set; }
        private DownloadUrlClass _urlClass;

        /// <summary>
        /// _currentDownloaded sums bytes across all callbacks of this request. _dataLength is the
        /// response's content-length, which covers only the remaining bytes when a range was sent.
        /// </summary>
        private int _currentDownloaded;
        private int _dataLength;
        private bool _isGetDataLength;

        private HTTPRequest _request;

        private string _directory = string.Empty;
        public DownloadThread(OnDownloadBigFileComplete callback, OnDownloadBigFileProgress downloadProgress, DownloadUrlClass downloadClass, DownloadObjectItem downloadObjectItem)
        {
            this._completeCallBack = callback;
            this._downloadProgress = downloadProgress;
            this._urlClass = downloadClass;
            this.Item = downloadObjectItem;
            this._currentDownloaded = 0;
            this._dataLength = 0;
            this._isGetDataLength = false;
            // The folder is worked out once here and created just before the first write if it is
            // missing.
            this._directory = Path.GetDirectoryName(_urlClass.fileSavePath);
        }

        public void BeginDownloadFiles()
        {
            Uri uri = new Uri(_urlClass.url);
            _request = new HTTPRequest(uri, HTTPMethods.Get, OnRequestFinishedDelegate);
            _request.Timeout = TimeSpan.FromSeconds(30);
            _request.ConnectTimeout = TimeSpan.FromSeconds(30);
            _request.UseStreaming = true;
            _request.StreamFragmentSize = 4 * 1024;
            _request.DisableCache = true; 

            // For example, downloaded = 5000 sends a Range header starting at byte 5000, so only
            // the rest is requested.
            if (!_urlClass.ignoreDownloaded)
            {
                if (_urlClass.downloaded > 0)
                {
                    _request.SetRangeHeader(_urlClass.downloaded);
                }
            }
            
            _request.Send();
        }

        private void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Error and timeout states are reported with the bytes counted so far, and then
            // handling continues.
            if (originalRequest.State == HTTPRequestStates.Error || originalRequest.State == HTTPRequestStates.TimedOut || originalRequest.State == HTTPRequestStates.ConnectionTimedOut)
            {
                _downloadProgress?.Invoke(Item, _urlClass.index, _urlClass.downloaded + _currentDownloaded, _urlClass.downloaded + _dataLength, originalRequest.State);
            }
            if (response == null)
                return;
            // An error status brings an error page, not the file, so it is neither saved nor
            // counted.
            if (!response.IsSuccess)
            {
                _downloadProgress?.Invoke(Item, _urlClass.index, _urlClass.downloaded, 0, HTTPRequestStates.Error);
                return;
            }

            // If content-length is missing or not an int, TryParse leaves _dataLength at 0 and the
            // flag stays false, so parsing is tried again on the next callback.
            if (!_isGetDataLength)
            {
                if (int.TryParse(response.GetFirstHeaderValue("content-length"), out _dataLength))
                {
                    _isGetDataLength = true;
                }
                //response 获取到的Range可能是0，不支持断点续传
                if (_urlClass.downloaded > 0)
                {
                    // A null range means the server ignored the Range header and is sending the
                    // whole file from byte 0.
                    var range = response.GetRange();
                    if (range == null)
                    {
                        //不支持断点续传
                        try
                        {
                            if (File.Exists(_urlClass.fileSavePath))
                            {
                                File.Delete(_urlClass.fileSavePath);
                            }
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.LogError(ex);
                        }

                        // Reset so the totals in later callbacks count from the start of the file.
                        _urlClass.downloaded = 0;
                        UnityEngine.Debug.LogWarning(string.Format("不支持断点续传，下载地址：{0}  保存路径：{1}",_urlClass.url, _urlClass.fileSavePath));
                    }
                }
            }

            List<byte[]> fragments = response.GetStreamedFragments();

            if (fragments != null)
            {
                foreach (byte[] data in fragments)
                {
                    // Bytes are counted before the write, so the count still grows if writing
                    // fails.
                    _currentDownloaded += data.Length;
                }
                try
                {
                    if (!Directory.Exists(_directory))
                    {
                        Directory.CreateDirectory(_directory);
                    }
                    // Append creates the file if it is missing and otherwise writes after its
                    // existing bytes, so resumed data follows the saved part. FileShare.Read lets
                    // others read the file meanwhile.
                    using (Stream stream = new FileStream(_urlClass.fileSavePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                    {
                        foreach (byte[] data in fragments)
                        {
                            stream.Write(data, 0, data.Length);
                        }
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                }

            }
            // With downloaded 5000, 2000 bytes received and content-length 8000, this reports 7000
            // of 13000.
            _downloadProgress?.Invoke(Item, _urlClass.index, _urlClass.downloaded + _currentDownloaded, _urlClass.downloaded + _dataLength, originalRequest.State);

            bool completed = false;
            // The two sums are equal exactly when the received bytes equal the content length.
            // completed is only set when a completion callback exists.
            if (response.IsStreamingFinished && _urlClass.downloaded + _currentDownloaded == _urlClass.downloaded + _dataLength)
            {
                if (_completeCallBack != null)
                {
                    _completeCallBack.Invoke(Item, _urlClass.index);
                    completed = true;
                }
            }
            // If the request finishes without the counts matching, the offset is advanced by the
            // bytes of this request. Fewer bytes than the content length are reported as an error,
            // otherwise completion is still reported.
            if (originalRequest.State == HTTPRequestStates.Finished)
            {
                if (!completed)
                {
                    // With content-length 8000 and 6000 bytes received, this reports Error, and
                    // downloaded grows by 6000 so a later BeginDownloadFiles resumes from there.
                    bool incomplete = _currentDownloaded < _dataLength;
                    _downloadProgress?.Invoke(Item, _urlClass.index, _urlClass.downloaded + _currentDownloaded, _urlClass.downloaded + _dataLength, incomplete ? HTTPRequestStates.Error : originalRequest.State);
                    _urlClass.downloaded += _currentDownloaded;
                    if (!incomplete)
                        _completeCallBack?.Invoke(Item, _urlClass.index);
                }
            }
        }

        /// <summary>
        /// Before BeginDownloadFiles has run, _request is null and this does nothing.
        /// </summary>
        public void Abort()
        {
            _request?.Abort();
        }

        public delegate void OnDownloadBigFileComplete(DownloadObjectItem item, int index);
        public delegate void OnDownloadBigFileProgress(DownloadObjectItem item, int index, int download, int length, HTTPRequestStates state);
    }
}
