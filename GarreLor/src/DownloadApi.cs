using System;
using BestHTTP;
using Newtonsoft.Json;

namespace GarreLor
{
    /// <summary>
    /// Asks the resource server (ServerHost) what it holds for a resource id: the files by tag,
    /// the previews and the last update, as a DownloadBody. Answers arrive on the main loop.
    /// </summary>
    internal class DownloadApi
    {
        private readonly int m_FiddlerPort;

        public DownloadApi(string serverHost, int fiddlerPort = 0)
        {
            ServerHost = serverHost;
            m_FiddlerPort = fiddlerPort;
        }

        public string ServerHost { get; set; }

        public void GetDownloadInfo(string resourceId, Action<DownloadBody, string> finished)
        {
            HTTPRequest request;
            try
            {
                request = new HTTPRequest(new Uri(ServerHost.TrimEnd('/') + "/v0.1/resources/" + Uri.EscapeDataString(resourceId)), (req, resp) =>
                {
                    if (req.State != HTTPRequestStates.Finished || resp == null || !resp.IsSuccess)
                    {
                        string error = resp != null ? resp.StatusCode + " " + resp.Message : (req.Exception != null ? req.Exception.Message : req.State.ToString());
                        finished(null, "获取资源信息失败: " + error);
                        return;
                    }
                    DownloadBody body = null;
                    string parseError = "";
                    try
                    {
                        body = JsonConvert.DeserializeObject<DownloadBody>(resp.DataAsText);
                    }
                    catch (Exception ex)
                    {
                        parseError = ex.Message;
                    }
                    finished(body, parseError);
                });
            }
            catch (Exception ex)
            {
                // No host configured or a malformed one: the caller sees a network error.
                finished(null, ex.Message);
                return;
            }
            if (m_FiddlerPort > 0)
            {
                request.Proxy = new HTTPProxy(new Uri("http://127.0.0.1:" + m_FiddlerPort));
            }
            request.Send();
        }
    }
}
