/*
 * Logs in against the V org token endpoint and records the result in LoginModule's shared Login
 * state. VLogin delegates to VLoginS, which builds the request body, splits the V host into scheme
 * and address, and posts it. The success callback travels as the connection argument, and OnVLogin
 * reads it back, parses the body and invokes it. VLogin's callback then parses the login info into
 * LoginModule, keeps the response as the V user data and calls the caller's callback.
 */
using BestHTTP;
using PriviZo.Network.Json;
using PriviZo.Network.Login.Data;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    public class VLoginModule
    {
        private static VLoginModule _instance;
        private static object locker = new object();

        /// <summary>
        /// Created lazily on the first read that finds no instance.
        /// </summary>
        public static VLoginModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        _instance = new VLoginModule();
                    }
                }

                return VLoginModule._instance;
            }
        }

        /// <summary>
        /// Last successful V login response, set only in VLogin's success callbacks.
        /// </summary>
        private LoginResponseData _vUserData;
        private UrlManager.VUCHostType _vUCEnvironment;
        private string _version = "/v0.1";

        public UrlManager.VUCHostType VUCEnvironment { get { return _vUCEnvironment; } set { _vUCEnvironment = value; } }

        public VLoginModule()
        {
        }

        public LoginResponseData GetVUserData()
        {
            return _vUserData;
        }

        public void VLogin(string login_name, string password, string v_org_id, string org_name = "", UnityAction<LoginResponseData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            LoginRequestData vLoginData = VLoginS(login_name, password, v_org_id, org_name, data =>
            {
                // Stores the name and password as passed, not the encrypted form sent in the
                // request.
                LoginModule.Instance.Login.username = login_name;
                LoginModule.Instance.Login.password = password;
                LoginTool.ParseLoginInfo(data, LoginModule.Instance.Login);
                LoginModule.Instance.Login.loginResponseData = data;
                _vUserData = data;
                if (callback != null)
                {
                    callback(data);
                }
            }, error);

            // Set as soon as the request is sent, before any response, unlike the other overload,
            // which sets it only on success.
            LoginModule.Instance.Login.loginRequestData = vLoginData;
        }

        public void VLogin(LoginRequestData vLoginData, string v_org_id, UnityAction<LoginResponseData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            VLoginS(vLoginData, v_org_id, data =>
            {
                LoginTool.ParseLoginInfo(data, LoginModule.Instance.Login);
                LoginModule.Instance.Login.loginRequestData = vLoginData;
                LoginModule.Instance.Login.loginResponseData = data;
                _vUserData = data;
                if (callback != null)
                {
                    callback(data);
                }
            }, error);
        }

        public LoginRequestData VLoginS(string login_name, string password, string v_org_id, string org_name = "", UnityAction<LoginResponseData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            LoginRequestData vLoginData = new LoginRequestData();
            vLoginData.login_name = login_name;
            vLoginData.password = LoginTool.EncryptPassword(password);
            // An empty org_name leaves the field null rather than an empty string.
            if (!string.IsNullOrEmpty(org_name))
            {
                vLoginData.org_name = org_name;
            }

            VLoginS(vLoginData, v_org_id, callback, error);
            // Returned so VLogin can keep the body it sent.
            return vLoginData;
        }

        public void VLoginS(LoginRequestData vLoginData, string v_org_id, UnityAction<LoginResponseData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            string host = UrlManager.GetVHost(_vUCEnvironment);
            string url = host.Remove(0, host.IndexOf("//") + 2);
            string scheme = host.Remove(host.IndexOf("//") + 2);
            string path = _version + string.Format(UrlManager.GetUrl(UrlManager.UriType.VToken), v_org_id);
            string data = JsonConvert.ToJson(vLoginData);

            NetworkRequest request = new NetworkRequest(url, path, OnVLogin);
            // Assignment, so this replaces any error handler already on the request.
            request.onRequestFinishedError = error;
            request.scheme = scheme;
            request.data = data;

            // The callback rides as the connection argument and comes back to OnVLogin as args[0].
            request.Connect(callback);
        }

        public void OnVLogin(HTTPRequest request, params object[] args)
        {
            // Without a request or response nothing is parsed and no success callback runs.
            if (request != null && request.Response != null)
            {
                LoginResponseData data = JsonConvert.ToObject<LoginResponseData>(request.Response.DataAsText);
                var callback = LoginTool.GetArg<UnityAction<LoginResponseData>>(args, 0);
                if (callback != null)
                {
                    callback(data);
                }
            }
        }
    }
}
