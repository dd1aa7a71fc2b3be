using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Checks a signed token: POST {version}/tokens/{id}/actions/valid with the signature data; the
    /// server answers with the token, which is copied into the login data.
    /// </summary>
    public static class TokenValidRequest
    {
        public static void GetTokenValid(string tokenData, string id, LoginData loginData, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            TokenRequest.Send(UrlManager.UriType.TokenValid, tokenData, id, loginData, callback, error);
        }
    }
}
