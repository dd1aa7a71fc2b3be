/*
 * Sends an email registration request, first getting a session from the base class when none is
 * held yet. Register either asks for a session of type Register or, if one already exists, builds
 * and posts the request straight away. The session reply arrives through OnSessionCallBack, which
 * stores the session, copies its id into the request data and sends the request only if the
 * session is flagged normal. The response and error handlers are virtual so that subclasses can
 * react to the result.
 */
using PriviZo.Network;
using PriviZo.Network.Json;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using PriviZo.Network.Login.Data;

namespace PriviZo.Network.Login
{
    public class EmailRegisterRequestSession : RequestWithSession
    {
        /// <summary>
        /// Request body, serialized to JSON when sent; OnSessionCallBack writes session_id into it,
        /// so it must be set before a session reply arrives.
        /// </summary>
        protected EmailRegisterRequestData _emailRegisterRequestData;
        protected string _language;
        protected bool _autoLogin;

        public EmailRegisterRequestSession()
        {
        }

        public EmailRegisterRequestSession(EmailRegisterRequestData data)
        {
            this._emailRegisterRequestData = data;
        }

        public void Register()
        {
            // Without a session, registration carries on later from OnSessionCallBack rather than
            // here.
            if (this._session == null)
            {
                GetSession(SessionType.Register);
                return;
            }
            RegisterRequest(_emailRegisterRequestData, _language, _autoLogin);
        }

        /// <summary>
        /// 注册请求实现
        /// </summary>
        /// <param name="data">请求数据</param>
        /// <param name="language">语言版本</param>
        /// <param name="autoLogin">是否自动登录</param>
        private void RegisterRequest(EmailRegisterRequestData data, string language, bool autoLogin)
        {
            string host = LoginModule.Instance.GetUCHost();
            // language and autoLogin are formatted into the EmailRegister URL template, and the
            // result is appended to the UC version path.
            string url = LoginModule.Instance.GetUCVersion() + string.Format(UrlManager.GetUrl(UrlManager.UriType.EmailRegister), language, autoLogin);
            NetworkRequest request = new NetworkRequest(host, url, OnEmailRegisterCallback, HTTPMethods.Post);
            request.scheme = "https://";
            // With null data the POST is sent with no body.
            if (data != null)
            {
                request.data = JsonConvert.ToJson(data);
            }
            request.onRequestFinishedError += OnEmailRegisterError;
            LoginTool.AddHeaders(request);
            request.Connect(this);
        }

        protected virtual void OnEmailRegisterCallback(BestHTTP.HTTPRequest request, params object[] args)
        {
            EmailRegisterResponseData data = JsonConvert.ToObject<EmailRegisterResponseData>(request.Response.DataAsText);
            UnityEngine.Debug.LogError("register success");
        }

        protected virtual void OnEmailRegisterError(HTTPRequest request, params object[] arg1)
        {
            if (request != null && request.Response != null)
            {
                UnityEngine.Debug.LogError(request.Response.DataAsText);
            }
            else
            {
                UnityEngine.Debug.LogError("## SendSms response is null");
            }
        }

        public override void OnSessionCallBack(SessionIDData data)
        {
            base.OnSessionCallBack(data);
            _session = data;
            _emailRegisterRequestData.session_id = data.session_id;
            // If the session is not normal, no register request is sent.
            if (_session.is_normal)
            {
                RegisterRequest(_emailRegisterRequestData, _language, _autoLogin);
            }
        }
    }
}
