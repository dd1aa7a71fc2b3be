/*
 * Sends one email registration POST without first fetching a session. It reports back only through
 * the request's final hook, not through a success handler.
 */
using PriviZo.Network;
using PriviZo.Network.Json;
using UnityEngine;
using UnityEngine.Events;
using BestHTTP;
using UnityEngine.UI;

namespace PriviZo.Network.Login
{
    public class EmailRegisterRequest : EmailRegisterRequestSession // the plug-in registers through its session flow
    {
        /// <summary>
        /// 邮箱注册
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <param name="language">语言版本</param>
        /// <param name="autoLogin">是否自动登录</param>
        /// <param name="callback">请求回调</param>
        public void RegisterRequest(Data.EmailRegisterRequestData data, string language, bool autoLogin = false, UnityAction<HTTPRequest, object[]> callback = null)
        {
            string host = LoginModule.Instance.GetUCHost();
            // The URL is the UC version prefix plus the EmailRegister template formatted with
            // language and autoLogin. A bool formats as True or False.
            string url = LoginModule.Instance.GetUCVersion() + string.Format(UrlManager.GetUrl(UrlManager.UriType.EmailRegister), language, autoLogin);
            NetworkRequest request = new NetworkRequest(host, url, null, HTTPMethods.Post);
            request.scheme = "https://";
            if (data != null)
            {
                request.data = JsonConvert.ToJson(data);
            }
            // OnResponse invokes the final hook on every outcome with null as the request, so this
            // callback cannot read the response.
            request.onRequestFinishedFinal += callback;
            LoginTool.AddHeaders(request);
            // Passing this makes the request object args[0] for the handlers.
            request.Connect(this);
        }
    }
}
