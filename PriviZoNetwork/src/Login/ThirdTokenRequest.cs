using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Exchanges a third-party platform's token for an account-server token: POST
    /// {version}/third_tokens.
    /// </summary>
    public class ThirdTokenRequest
    {
        public NetworkRequest ThirdToken(ThirdTokenRequestData requestData, LoginData loginData, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            string path = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.ThirdTokens);
            NetworkRequest request = new NetworkRequest(LoginModule.Instance.GetUCHost(), path, (req, args) =>
            {
                LoginTool.ParseLoginInfo(JsonConvert.ToObject<LoginResponseData>(req.Response.DataAsText), loginData);
                if (callback != null)
                {
                    callback(loginData);
                }
            }, HTTPMethods.Post);
            request.scheme = "https://";
            request.data = JsonConvert.ToJson(requestData);
            request.onRequestFinishedError += error;
            LoginTool.AddHeaders(request);
            return request;
        }
    }
}
