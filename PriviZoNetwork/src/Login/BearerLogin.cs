/*
 * Exchanges a fixed login name and password for a bearer token. Init calls BearerTokenLogin, which
 * POSTs the credentials as JSON over https and passes the caller's callback through Connect. When
 * the response arrives, OnLoginBearerCall parses it into LoginResponseData, fills a new LoginData
 * through LoginTool.ParseLoginInfo and hands it to that callback. If the response is null, no
 * callback is made.
 */
using BestHTTP;
using PriviZo.Network.Json;
using System;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    internal class BearerLogin
    {
        private const string BearerTokenName = "YOUR_BEARER_LOGIN_NAME";
        private const string BearerTokenPassword = "YOUR_BEARER_PASSWORD";

        public void Init(UnityAction<LoginData> callback = null)
        {
            //注册完成后使用提供的用户名和密码换取bearertoken
            BearerTokenLogin(BearerTokenName, BearerTokenPassword, callback);
        }
     
        /// <summary>
        /// 使用BearerToken登录
        /// </summary>
        /// <param name="loginName"></param>
        /// <param name="password"></param>
        public void BearerTokenLogin(string loginName, string password, UnityAction<LoginData> callback = null)
        {
            NetworkRequest request = new NetworkRequest(LoginModule.Instance.GetUCHost(), UrlManager.GetUrl(UrlManager.UriType.BearToken),
                                                        OnLoginBearerCall, HTTPMethods.Post);
            request.data = "{\"login_name\":\"" + loginName + "\",\"password\":\"" + password + "\"}";
            request.scheme = "https://";
            request.Connect(callback);
        }

        /// <summary>
        /// args is the array given to Connect, so index 0 holds the callback passed to
        /// BearerTokenLogin. A parse failure is rethrown to whoever invoked this handler.
        /// </summary>
        private void OnLoginBearerCall(HTTPRequest request, params object[] args)
        {
            if (request.Response != null)
            {
                LoginData data = null;
                string callback_str = request.Response.DataAsText;
                try
                {
                    LoginResponseData responseData = JsonConvert.ToObject<LoginResponseData>(callback_str);
                    //按理请求success时不可能解析报错
                    data = new LoginData("", "");
                    // The version is fixed at 0 and the environment is read from LoginModule
                    // before the parsed token fields are copied in.
                    data.ucHostVersion = 0;
                    data.ucHostEnvironment = LoginModule.Instance.GetUCEnvironmentType();
                    LoginTool.ParseLoginInfo(responseData, data);
                    UnityAction<LoginData> callback = LoginTool.GetArg<UnityAction<LoginData>>(args, 0);
                    if (callback != null)
                    {
                        callback(data);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
