/*
 * Logs in with Facebook in two steps. FacebookUserIDRequest turns the access token into the user's
 * id and name. OnUCFacebookLogin then fills the caller's ThirdTokenRequestData and sends a
 * ThirdTokenRequest that delivers the LoginData to the callback. The login data and both handlers
 * are kept in fields between the steps, so one instance serves one login at a time, and a second
 * call overwrites them.
 */
using PriviZo.Network;

namespace PriviZo.Network.Login
{
    public class FacebookLogin
    {
        private LoginData _logindata;
        private UnityEngine.Events.UnityAction<LoginData> _callback;
        private UnityEngine.Events.UnityAction<BestHTTP.HTTPRequest, object[]> _error;

        public void UCFacebookLogin(string access_token, ThirdTokenRequestData requestData, LoginData logindata = null,
            UnityEngine.Events.UnityAction<LoginData> callback = null, UnityEngine.Events.UnityAction<BestHTTP.HTTPRequest, object[]> error = null)
        {
            // A missing logindata is replaced by an empty one, so the nickname and picture can
            // always be written.
            _logindata = logindata ?? new LoginData("", "");
            _callback = callback;
            _error = error;
            FacebookUserIDRequest request = new FacebookUserIDRequest();
            request.GetUserID(access_token,
                (data) =>
                    {
                        OnUCFacebookLogin(data, requestData);
                    }, error);
        }


        private void OnUCFacebookLogin(FacebookUserResponseData data, ThirdTokenRequestData requestData)
        {
            ThirdTokenRequest request = new ThirdTokenRequest();
            // requestData is the caller's object and is changed in place.
            requestData.open_id = data.id;
            requestData.source_plat = "facebook";
            _logindata.nickName = data.name;
            //存储facebook用户头像URL
            if (_logindata.args.ContainsKey("user_picture"))
            {
                _logindata.args["user_picture"] =
                    string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookUserPicture), data.id);
            }
            else
            {
                _logindata.args.Add("user_picture",
                    string.Format(UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookUserPicture), data.id));
            }
            request.ThirdToken(requestData, _logindata, _callback, _error).Connect();
        }
    }
}
