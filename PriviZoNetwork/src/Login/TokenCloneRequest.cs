using BestHTTP;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Clones a signed token: POST {version}/tokens/{id}/actions/clone; the new token is copied
    /// into the login data.
    /// </summary>
    public static class TokenCloneRequest
    {
        public static void GetTokenClone(string tokenData, string id, LoginData loginData, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            TokenRequest.Send(UrlManager.UriType.TokenClone, tokenData, id, loginData, callback, error);
        }
    }
}
