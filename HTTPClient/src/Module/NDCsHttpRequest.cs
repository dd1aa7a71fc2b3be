using System;
using System.IO;
using BestHTTP;

namespace HTTPClient.Module
{
    /// <summary>
    /// A file download from the content server. The body is written to "&lt;localPath&gt;.tmp" and
    /// moved to localPath once complete; finished gets an empty string on success, else the error.
    /// Callbacks run on the main loop.
    /// </summary>
    public class NDCsHttpRequest
    {
        private readonly HTTPRequest m_Request;
        private readonly string m_TempPath;

        public NDCsHttpRequest(Uri uri, string localPath, Action<string> finished)
        {
            m_TempPath = localPath + ".tmp";
            m_Request = new HTTPRequest(uri, (req, resp) =>
            {
                string error = "";
                if (req.State != HTTPRequestStates.Finished || resp == null)
                {
                    error = req.Exception != null ? req.Exception.Message : "下载失败: " + req.State;
                }
                else if (!resp.IsSuccess)
                {
                    error = "下载失败: " + resp.StatusCode + " " + resp.Message;
                }
                else
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath)));
                        File.WriteAllBytes(m_TempPath, resp.Data ?? new byte[0]);
                        if (File.Exists(localPath))
                        {
                            File.Delete(localPath);
                        }
                        File.Move(m_TempPath, localPath);
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                }
                if (finished != null)
                {
                    finished(error);
                }
            });
            m_Request.Send();
        }

        /// <summary>
        /// Sends a request made elsewhere (an upload).
        /// </summary>
        public NDCsHttpRequest(HTTPRequest request)
        {
            m_Request = request;
            m_Request.Send();
        }

        public bool IsDone
        {
            get { return m_Request.State >= HTTPRequestStates.Finished; }
        }

        public void Abort()
        {
            m_Request.Abort();
        }

        /// <summary>
        /// Deletes what an unfinished download left on disk.
        /// </summary>
        public void ClearCache()
        {
            if (File.Exists(m_TempPath))
            {
                File.Delete(m_TempPath);
            }
        }
    }
}
