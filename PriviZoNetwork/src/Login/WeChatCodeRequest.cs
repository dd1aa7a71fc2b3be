using System;
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Trades a WeChat authorisation code for WeChat's access token and open id.
    /// </summary>
    public class WeChatCodeRequest
    {
        public void GetAccessToken(string appId, string appSecret, string code, UnityAction<WeChatTokenResponseData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            Uri uri = new Uri(string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.WeChatToekn), appId, appSecret, code));
            NetworkRequest request = new NetworkRequest(uri.Authority, uri.PathAndQuery, (req, args) =>
            {
                if (callback != null)
                {
                    callback(JsonConvert.ToObject<WeChatTokenResponseData>(req.Response.DataAsText));
                }
            }, HTTPMethods.Get);
            request.scheme = uri.Scheme + "://";
            request.onRequestFinishedError += error;
            request.Connect();
        }
    }
}
