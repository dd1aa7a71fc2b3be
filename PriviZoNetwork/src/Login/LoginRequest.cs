using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Account-server login: POST {version}/tokens with the login request data; the token answer
    /// is copied into the login data handed to the callback.
    /// </summary>
    public static class LoginRequest
    {
        public static NetworkRequest CLoginS(LoginData loginData, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            string path = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Token);
            NetworkRequest request = new NetworkRequest(LoginModule.Instance.GetUCHost(), path, (req, args) =>
            {
                LoginTool.ParseLoginInfo(JsonConvert.ToObject<LoginResponseData>(req.Response.DataAsText), loginData);
                if (callback != null)
                {
                    callback(loginData);
                }
            }, HTTPMethods.Post);
            request.scheme = "https://";
            request.data = JsonConvert.ToJson(loginData.loginRequestData);
            request.onRequestFinishedError += error;
            LoginTool.AddHeaders(request);
            return request;
        }
    }
}
