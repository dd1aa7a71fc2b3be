using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// The request TokenValidRequest and TokenCloneRequest share: the signature data posted to a
    /// token action, the answer copied into the login data.
    /// </summary>
    internal static class TokenRequest
    {
        internal static void Send(UrlManager.UriType action, string tokenData, string id, LoginData loginData, UnityAction<LoginData> callback, UnityAction<HTTPRequest, object[]> error)
        {
            string path = LoginModule.Instance.GetUCVersion() + string.Format(UrlManager.GetUrl(action), id);
            NetworkRequest request = new NetworkRequest(LoginModule.Instance.GetUCHost(), path, (req, args) =>
            {
                LoginTool.ParseLoginInfo(JsonConvert.ToObject<LoginResponseData>(req.Response.DataAsText), loginData);
                if (callback != null)
                {
                    callback(loginData);
                }
            }, HTTPMethods.Post);
            request.scheme = "https://";
            request.data = tokenData;
            request.onRequestFinishedError += error;
            LoginTool.AddHeaders(request);
            request.Connect();
        }
    }
}
