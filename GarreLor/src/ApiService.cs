using System;
using HTTPClient.Module;

namespace GarreLor
{
    /// <summary>
    /// Downloads from the content server.
    /// </summary>
    internal static class ApiService
    {
        /// <summary>
        /// Fetches downloadInfo.Url into localPath; finished gets "" on success, else the error.
        /// Returns null when the request could not be made (finished has then been called).
        /// </summary>
        public static NDCsHttpRequest DownloadFromCS(DownloadInfo downloadInfo, Action<string> finished, string localPath)
        {
            Uri uri;
            if (!Uri.TryCreate(downloadInfo.Url, UriKind.Absolute, out uri))
            {
                finished("下载地址不正确: " + downloadInfo.Url);
                return null;
            }
            NDCsHttpRequest request = new NDCsHttpRequest(uri, localPath, finished);
            downloadInfo.downloadProgress = () => request.IsDone ? 1.0 : 0.0;
            return request;
        }
    }
}
