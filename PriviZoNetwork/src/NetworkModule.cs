/*
 * Wraps BestHTTP for two jobs: JSON requests described by a NetworkRequest, and streamed file
 * downloads that can resume. CHttp builds and sends the HTTP request, and OnResponse routes its
 * result to the request's error, success and final callbacks. CDownloadBigFile streams the body in
 * 4 KB fragments, appends each batch to the target file and reports progress. When the server
 * ignores the range header, it starts the file over from zero.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network
{
    public class NetworkModule
    {
        /// <summary>
        /// Created on first access through Instance.
        /// </summary>
        private static NetworkModule _instance;

        public static NetworkModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetworkModule();
                }

                return _instance;
            }
        }

        #region Http

        /// <summary>
        /// The full URL is scheme, host and url joined with no separator, so each part must carry
        /// its own slashes.
        /// </summary>
        public IEnumerator CHttp(NetworkRequest netRequest, params object[] args)
        {
            HTTPRequest request = new HTTPRequest(new Uri(netRequest.scheme + netRequest.host + netRequest.url), netRequest.method, delegate(HTTPRequest req, HTTPResponse resp)
            {
                OnResponse(req, resp, netRequest, args);
            });
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json");
            // 10000 ms, so a request times out after 10 seconds.
            request.Timeout = TimeSpan.FromMilliseconds(10000);
            // Only POST requests carry a body, and only when data is non-empty; the body is its
            // UTF-8 bytes.
            if (netRequest.method == HTTPMethods.Post)
            {
                if (!string.IsNullOrEmpty(netRequest.data))
                {
                    request.RawData = Encoding.UTF8.GetBytes(netRequest.data);
                }
            }

            // Per-request headers are added after the two JSON defaults.
            if (netRequest.Headers != null)
            {
                foreach (var header in netRequest.Headers)
                {
                    request.AddHeader(header.Key, header.Value);
                }
            }
            request.Send();
            yield return request;
        }

        private void OnResponse(HTTPRequest req, HTTPResponse resp, NetworkRequest netRequest, params object[] args)
        {
            string url = netRequest.scheme + netRequest.host + netRequest.url;
            if (resp == null)
            {
                // errorActionHasCalled keeps the error callback from running more than once for
                // the same NetworkRequest.
                if (netRequest.onRequestFinishedError != null && !netRequest.errorActionHasCalled)
                {
                    UnityEngine.Debug.LogError("C" + netRequest.method.ToString() + " error: request's response is null.\n url:" + url);
                    netRequest.onRequestFinishedError?.Invoke(req, args);
                    netRequest.errorActionHasCalled = true;
                }
                NetworkException.Instance.CatchException(req, resp);
            }
            else
            {
                // A body that contains the text host_id is treated as an error even when a
                // response arrived, so the success callback is skipped.
                if (req.Response.DataAsText.Contains("host_id"))
                {
                    UnityEngine.Debug.Log("###ERROR URL:" + url + ",###ERROR Info:" + req.Response.DataAsText);
                    if (netRequest.onRequestFinishedError != null && !netRequest.errorActionHasCalled)
                    {
                        netRequest.onRequestFinishedError?.Invoke(req, args);
                        netRequest.errorActionHasCalled = true;
                    }
                }
                else
                {
                    netRequest.onRequestFinished?.Invoke(req, args);
                }
            }
            // The final callback runs after both success and error handling, and it is given null
            // in place of the request.
            netRequest.onRequestFinishedFinal?.Invoke(null, args);
        }
        #endregion Http

        public delegate void OnDownloadBigFileComplete(int index);
        public delegate void OnDownloadBigFileProgress(int index, int download, int length);

        public delegate void OnDownloadProgress(HTTPRequest req, int download, int length, string identifier);

        /// <summary>
        /// downloaded is the number of bytes already in the file. When it is above zero, a range
        /// header asks the server to resume from there, and new bytes are appended. index is handed
        /// back unchanged in both callbacks. The sent request is returned.
        /// </summary>
        public HTTPRequest CDownloadBigFile(string url, string fileSavePath, OnDownloadBigFileComplete callback, OnDownloadBigFileProgress downloadProgress, int downloaded = 0, int index = 0)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("url");
            }
            if (downloaded < 0)
            {
                downloaded = 0;
            }
            MathMethods.GetNonce();
            // The lambda captures these locals and is called again as fragments arrive. dataLength
            // holds this response's content-length, currentDownloaded counts the bytes this
            // request has written, and writeFailed stops any further writes after an exception.
            int dataLength = 0;
            bool isGetDataLength = false;
            int currentDownloaded = 0;
            bool writeFailed = false;
            var directory = Path.GetDirectoryName(fileSavePath);
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, resp) =>
            {
                NetworkException.Instance.CatchException(req, resp);

                if (req.State == HTTPRequestStates.Error && downloadProgress != null)
                {
                    downloadProgress(index, downloaded + currentDownloaded, downloaded + dataLength);
                }
                if (resp != null && resp.IsSuccess)
                {
                    // Content-length is read once. If it fails to parse, TryParse leaves
                    // dataLength at 0 and the read is tried again on the next call.
                    if (!isGetDataLength)
                    {
                        if (int.TryParse(resp.GetFirstHeaderValue("content-length"), out dataLength))
                        {
                            isGetDataLength = true;
                        }
                        // A resume request answered without a range means the whole file is coming
                        // again, so the partial file is deleted and downloaded is reset to 0.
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
                                UnityEngine.Debug.LogError(ex);
                            }
                            downloaded = 0;
                            UnityEngine.Debug.LogError(string.Format("不支持断点续传，下载地址：{0}  保存路径：{1}", url, fileSavePath));
                        }
                    }
                    //当前请求获取的片段
                    List<byte[]> list = resp.GetStreamedFragments();
                    if (list != null && !writeFailed)
                    {
                        try
                        {
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }
                            // Append mode keeps the bytes already saved, and other readers may
                            // open the file while it is being written.
                            using (FileStream fs = new FileStream(fileSavePath, FileMode.Append, FileAccess.Write, FileShare.Read))
                            {
                                foreach (var item in list)
                                {
                                    fs.Write(item, 0, item.Length);
                                }
                            }
                            // Bytes are counted only after all writes succeed, so a failed write
                            // leaves currentDownloaded unchanged.
                            foreach (var item in list)
                            {
                                currentDownloaded += item.Length;
                            }
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.LogError(ex);
                            writeFailed = true;
                        }
                    }
                    if (downloadProgress != null)
                    {
                        // Totals include earlier bytes. Resuming at 1000 with a content-length of
                        // 500 and 200 new bytes reports 1200 of 1500.
                        downloadProgress(index, downloaded + currentDownloaded, downloaded + dataLength);
                    }
                    bool getComplete = false;
                    // downloaded appears on both sides and cancels out, so this checks that
                    // currentDownloaded equals dataLength once streaming has finished.
                    if (!writeFailed && resp.IsStreamingFinished && (downloaded + currentDownloaded) == (downloaded + dataLength))
                    {
                        if (callback != null)
                        {
                            callback(index);
                            getComplete = true;
                        }
                    }
                    // getComplete stops this check from calling callback a second time in the same
                    // invocation.
                    if (req.State == HTTPRequestStates.Finished && !getComplete && callback != null && !writeFailed && currentDownloaded >= dataLength)
                    {
                        callback(index);
                    }

                }
            });
            // The body arrives in 4096-byte fragments, and with the cache disabled every byte
            // comes from the server.
            request.UseStreaming = true;
            request.StreamFragmentSize = 1024 * 4;
            request.DisableCache = true;
            if (downloaded > 0)
            {
                request.SetRangeHeader(downloaded);
            }
            request.Send();
            return request;
        }
    }
}
