/*
 * Logs in with WeChat in two steps. WeChatCodeRequest exchanges the code, app secret and
 * requestData.app_id for a WeChat token. OnUCWeChatLogin then copies openid and access_token into
 * requestData and sends a ThirdTokenRequest that passes the LoginData to the callback. The
 * handlers and login data live in fields between the steps, so overlapping logins on one instance
 * overwrite each other.
 */
using PriviZo.Network;

namespace PriviZo.Network.Login
{
    public class WeChatLogin
    {
        private LoginData _logindata;
        private UnityEngine.Events.UnityAction<LoginData> _callback;
        private UnityEngine.Events.UnityAction<BestHTTP.HTTPRequest, object[]> _error;

        public void UCWeChatLogin(string code, string appSecret, ThirdTokenRequestData requestData,
            LoginData logindata = null, UnityEngine.Events.UnityAction<LoginData> callback = null,
            UnityEngine.Events.UnityAction<BestHTTP.HTTPRequest, object[]> error = null)
        {
            _logindata = logindata ?? new LoginData("", "");
            _callback = callback;
            // error is handed to both steps, so a failure in either one reaches the same handler.
            _error = error;
            WeChatCodeRequest request = new WeChatCodeRequest();
           
            request.GetAccessToken(requestData.app_id, appSecret, code, 
                (data) =>
                    {
                        OnUCWeChatLogin(data, requestData);
                    }, error);
        }

        private void OnUCWeChatLogin(WeChatTokenResponseData data, ThirdTokenRequestData requestData)
        {
            ThirdTokenRequest request = new ThirdTokenRequest();
            requestData.open_id = data.openid;
            requestData.third_access_token = data.access_token;
            requestData.source_plat = "weixin";
            request.ThirdToken(requestData, _logindata, _callback, _error).Connect();
        }
    }
}
