using System;
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Asks Facebook's graph for the id and name of the user an access token belongs to.
    /// </summary>
    public class FacebookUserIDRequest
    {
        public void GetUserID(string accessToken, UnityAction<FacebookUserResponseData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            Uri host = new Uri(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookGetUserIDHost));
            string path = string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookGetUserID), accessToken);
            NetworkRequest request = new NetworkRequest(host.Authority, path, (req, args) =>
            {
                if (callback != null)
                {
                    callback(JsonConvert.ToObject<FacebookUserResponseData>(req.Response.DataAsText));
                }
            }, HTTPMethods.Get);
            request.scheme = host.Scheme + "://";
            request.onRequestFinishedError += error;
            request.Connect();
        }
    }
}
