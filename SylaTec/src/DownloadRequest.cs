/*
 * Downloads a URL into a file with resume support, streaming the body through a BestHTTP request
 * and appending it to savePath while advancing the shared DownloadArgs counters. Start aborts any
 * earlier request, reconciles the file on disk with those counters in CheckPath, then sends a
 * Range request from the downloaded offset. The response callback runs for each streamed batch. It
 * checks status and Content-Length and writes the fragments; on any inconsistency it sets
 * _dataError, counts an error, zeroes the counters and aborts. OnDownloadProgress fires after each
 * written batch, and OnDownloadCompleted fires when the request finishes or fails.
 */
using BestHTTP;
using System;
using System.IO;
using System.Linq;

namespace SylaTec
{
    public class DownloadRequest
    {
        private HTTPRequest _request;
        /// <summary>
        /// Set once a nonzero Content-Length is read in the current Start, so later batches of the
        /// same request skip the header checks.
        /// </summary>
        private bool _isParseContentLength;
        /// <summary>
        /// Failure flag for the current request. While it is set, States reports Error and further
        /// batches are ignored; only InitState and Start clear it.
        /// </summary>
        private bool _dataError;
        private readonly DownloadArgs _downloadArgs;
        public int ErrorCount { get; private set; }

        private readonly HTTPRequestStates[] _downloadErrorStatus =
        {
            HTTPRequestStates.Error,
            HTTPRequestStates.TimedOut,
            HTTPRequestStates.ConnectionTimedOut
        };

        private void InitState()
        {
            _dataError = false;
            if (_request != null)
            {
                _request.Abort();
                _request = null;
                LogHelper.Log($"{GetType()} InitState {_downloadArgs?.savePath}");
            }
        }

        /// <summary>
        /// Before any Start this is Initial; after a data check fails it is Error regardless of the
        /// transport state.
        /// </summary>
        public HTTPRequestStates States
        {
            get
            {
                if (_dataError)
                {
                    return HTTPRequestStates.Error;
                }
                return _request?.State ?? HTTPRequestStates.Initial;
            }
        }

        public bool IsFinished()
        {
            return States == HTTPRequestStates.Finished;
        }

        public bool IsError()
        {
            return _dataError || _downloadErrorStatus.Contains(States);
        }


        /// <summary>
        /// 下载文件，支持断点续传，传相同参数再次调用Start会覆盖已经存在的下载请求
        /// </summary>
        /// <param name="downloadArgs"></param>
        public DownloadRequest(DownloadArgs downloadArgs)
        {
            if (downloadArgs == null)
            {
                throw new ArgumentNullException();
            }
            _downloadArgs = downloadArgs;
        }

        public void Start()
        {
            // Runs before CheckPath so the old request cannot keep appending to a file that
            // CheckPath may delete.
            InitState();
            if (CheckPath())
            {
                _dataError = false;
                _isParseContentLength = false;
                var uri = new Uri(_downloadArgs.url);
                _request = new HTTPRequest(uri, (originalRequest, response) =>
                {
                    // With no response, only the listed failure states count an error and report
                    // completion. Aborted is not listed, so an aborted request returns here
                    // silently.
                    if (response == null)
                    {
                        if (_downloadErrorStatus.Contains(originalRequest.State))
                        {
                            ErrorCount++;
                            _downloadArgs.OnDownloadCompleted?.Invoke(_downloadArgs);
                        }
                        return;
                    }
                    // After a failure, later batches from the same request are dropped without
                    // writing.
                    if (_dataError)
                    {
                        return; //如果出现异常直接返回
                    }

                    // A bad status only sets the flag; the header checks below still run, but
                    // nothing is written.
                    if (!response.IsSuccess)
                    {
                        LogHelper.LogError($"{GetType()} 状态码异常 {response.StatusCode}：{_downloadArgs.savePath}");
                        _dataError = true;
                    }

                    /// 服务端数据合法性校验 服务端作为数据校验的唯一可取源一次没有拿到合法数据就直接异常退出
                    if (!_isParseContentLength) //获取并缓存文件Content-Length
                    {
                        ///用户断点下载但是服务端不支持断点
                        if (_downloadArgs.downloaded > 0 && response.GetRange() == null) // 服务端不支持断点续传
                        {
                            // A resume was asked for but the response has no Content-Range, so the
                            // body is treated as the full file: the partial file is deleted and
                            // the counters zeroed so the body lands in an empty file.
                            LogHelper.Log($"{GetType()} 服务端不支持资源断点续传,清理本地文件并重新下载：{_downloadArgs.savePath}");
                            try
                            {
                                if (File.Exists(_downloadArgs.savePath))
                                {
                                    File.Delete(_downloadArgs.savePath);
                                }
                            }
                            catch (Exception exception)
                            {
                                LogHelper.LogError(exception, "文件删除出错");
                                _dataError = true;
                            }
                            ResetData();
                        }

                        // A missing or unparsable header leaves contentLength at 0, which the else
                        // branch treats as an error.
                        int.TryParse(response.GetFirstHeaderValue("content-length"), out int contentLength);
                        // For a resume the body covers only the remaining bytes: length 10000 with
                        // downloaded 4000 needs a Content-Length of 6000, and any other value
                        // fails. A fresh download (length 0) adopts the value as the total.
                        if (contentLength != 0)
                        {
                            _isParseContentLength = true;
                            if (_downloadArgs.length == 0)
                            {
                                _downloadArgs.length = contentLength;
                            }
                            else if (_downloadArgs.length != _downloadArgs.downloaded + contentLength)
                            {
                                LogHelper.LogError(
                                    $"{GetType()} 长度校验出错 length:{_downloadArgs.length} downloaded:{_downloadArgs.downloaded} contentLength:{contentLength} {_downloadArgs.savePath}");
                                _dataError = true;
                            }
                        }
                        else
                        {
                            LogHelper.LogError($"{GetType()} content-length获取失败：{_downloadArgs.savePath}");
                            _dataError = true;
                        }
                    }

                    if (_downloadArgs.length == 0)
                    {
                        LogHelper.LogError($"{GetType()} downloadArgs.length == 0 ：{_downloadArgs.savePath}");
                        _dataError = true;
                    }

                    //流写文件
                    if (!_dataError)
                    {
                        // downloaded grows by each fragment's size, so it follows the file size
                        // that CheckPath compares on the next Start.
                        var fragments = response.GetStreamedFragments();
                        if (fragments != null)
                        {
                            try
                            {
                                // Append creates the file when missing, and FileShare.Read lets
                                // readers open it during the write.
                                using (var fileStream = new FileStream(_downloadArgs.savePath, FileMode.Append,
                                           FileAccess.Write, FileShare.Read)) //InvalidOperationException
                                {
                                    foreach (var fragment in fragments)
                                    {
                                        fileStream.Write(fragment, 0, fragment.Length); //IO
                                        _downloadArgs.downloaded += fragment.Length;
                                    }
                                }
                                _downloadArgs.OnDownloadProgress?.Invoke(_downloadArgs);
                            }
                            catch (Exception exception)
                            {
                                LogHelper.LogError(exception, "文件写入出错");
                                _dataError = true;
                            }
                        }
                    }

                    //请求结束后对文件的完整性进行校验
                    if (_request.State == HTTPRequestStates.Finished && _downloadArgs.length != _downloadArgs.downloaded)
                    {
                        // The request has finished but the byte total differs from length, for
                        // example 9996 of 10000, so the download fails.
                        LogHelper.LogError(
                            $"{GetType()} 下载完成，文件长度校验出错 length:{_downloadArgs.length} downloaded:{_downloadArgs.downloaded}  {_downloadArgs.savePath}");
                        _dataError = true;
                    }

                    // Zeroed counters make the next Start delete the partial file in CheckPath,
                    // since length 0 is one of its delete conditions, and download from byte 0.
                    if (_dataError)
                    {
                        ErrorCount++;
                        ResetData();
                        originalRequest.Abort();
                    }

                    if (IsFinished() || IsError())
                    {
                        _downloadArgs.OnDownloadCompleted?.Invoke(_downloadArgs);
                    }

                })
                {
                    // Streaming hands the body to the callback in fragments instead of buffering
                    // it whole; caching is disabled.
                    Timeout = TimeSpan.FromSeconds(10),
                    ConnectTimeout = TimeSpan.FromSeconds(10),
                    UseStreaming = true,
                    StreamFragmentSize = 4096,//最小支持4096
                    DisableCache = true
                };
                // Without a known total the Range header starts at byte 0.
                if (_downloadArgs.length == 0)
                {
                    _downloadArgs.downloaded = 0;
                }
                _request.SetRangeHeader(_downloadArgs.downloaded);
                _request.Send();
            }
            else
            {
                LogHelper.LogError($"{GetType()} 路径检查异常");
            }
        }

        /// <summary>
        /// 检查文件路径，创建文件
        /// </summary>
        /// <returns></returns>
        private bool CheckPath()
        {
            // A savePath without a directory part, such as a bare file name, fails the check
            // because directoryInfo stays null.
            string directory = Path.GetDirectoryName(_downloadArgs.savePath);
            DirectoryInfo directoryInfo = null;
            if (!string.IsNullOrEmpty(directory))
            {
                directoryInfo = Directory.CreateDirectory(directory);
            }
            if (directoryInfo == null || !directoryInfo.Exists)
            {
                LogHelper.LogError($"{GetType()} 创建文件夹失败，{directory}");
                return false;
            }
            var fileInfo = new FileInfo(_downloadArgs.savePath);
            if (fileInfo.Exists)
            {
                // The partial file is kept only when it matches the counters. Downloaded 4000 with
                // a 4000-byte file and length 10000 resumes; a 3500-byte file is deleted and the
                // download restarts.
                if ((_downloadArgs.downloaded != fileInfo.Length)  ///已下载内存和文件大小不对应
                    || (_downloadArgs.length == 0)             ///已下载的文件尺寸未知
                    || (_downloadArgs.downloaded > _downloadArgs.length))  ///已下载的文件尺存大于文件总尺寸
                {
                    try
                    {
                        fileInfo.Delete();
                    }
                    catch (Exception exception)
                    {
                        LogHelper.LogError(exception);
                        return false;
                    }

                    // Reached only when the delete succeeded, so Append starts from an empty file.
                    ResetData();
                }
            }
            else
            {
                ResetData();
            }
            return true;
        }

        private void ResetData()
        {
            _downloadArgs.downloaded = 0;
            _downloadArgs.length = 0;
        }

        /// <summary>
        /// 中断请求
        /// </summary>
        public void Abort()
        {
            LogHelper.Log($"{GetType()} Abort {_downloadArgs.savePath}");
            // Aborts only the current request; the DownloadArgs.DownloadRequest setter calls this
            // when a request is replaced.
            _request?.Abort();
        }
    }
}
