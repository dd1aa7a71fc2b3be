using BestHTTP;
using PriviZo.Network.Json;
using PriviZo.Network.Login.Data;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Asks the account server for a session (POST {version}/session) and hands the answer, or the
    /// failure, to the request that waits for it.
    /// </summary>
    public class SessionRequestBase
    {
        public void GetSession(SessionType type, string deviceId, ISessionRequest receiver)
        {
            var data = new SessionRequestData { session_type = (int)type, device_id = deviceId };
            string path = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Session);
            NetworkRequest request = new NetworkRequest(LoginModule.Instance.GetUCHost(), path, (req, args) =>
            {
                receiver.OnSessionCallBack(JsonConvert.ToObject<SessionIDData>(req.Response.DataAsText));
            }, HTTPMethods.Post);
            request.scheme = "https://";
            request.data = JsonConvert.ToJson(data);
            request.onRequestFinishedError += receiver.OnSessionRequestError;
            LoginTool.AddHeaders(request);
            request.Connect();
        }
    }
}
