using System;
using System.IO;
using BestHTTP;
using HTTPClient.Module;
using Newtonsoft.Json;

namespace ResTransfer.Common.HttpClient
{
    /// <summary>
    /// 内容服务上传：the file goes up as a multipart form (path, scope, file) and the answer is
    /// read as JSON into T (default when the upload failed).
    /// </summary>
    public static class HttpClientAdapt
    {
        public delegate void Progress(float progress);

        public static NDCsHttpRequest UploadToCS<T>(Uri uri, string localPath, string distPath, string scope, Action<T> finished, Progress progress)
        {
            HTTPRequest request = new HTTPRequest(uri, HTTPMethods.Post, (req, resp) =>
            {
                T body = default(T);
                if (resp != null && resp.IsSuccess)
                {
                    try
                    {
                        body = JsonConvert.DeserializeObject<T>(resp.DataAsText);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogError(ex);
                    }
                }
                finished(body);
            });
            request.AddField("path", distPath);
            request.AddField("scope", scope);
            request.AddBinaryData("file", File.ReadAllBytes(localPath), Path.GetFileName(localPath));
            request.OnUploadProgress = (req, uploaded, length) =>
            {
                if (progress != null && length > 0)
                {
                    progress((float)uploaded / length);
                }
            };
            return new NDCsHttpRequest(request);
        }
    }
}
