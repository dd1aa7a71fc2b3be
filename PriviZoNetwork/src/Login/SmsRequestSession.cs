/*
 * Sends an SMS request, fetching a session first when one is needed. SendSms either requests a
 * session of the given type and waits for OnSessionCallBack, which copies the session ID into the
 * request data, or sends at once. Send picks the V org or UC host, adds LoginTool headers only for
 * UC, and posts JSON over HTTPS. The request data object is shared state edited by the session,
 * identify-code and validity callbacks.
 */
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using PriviZo.Network.Login.Data;

namespace PriviZo.Network.Login
{
    public class SmsRequestSession : RequestWithSession
    {
        protected SmsesRequestData _smsRequestData;
        protected SessionRequest _sessionManager = null;
        protected string _vOrgId;
        protected bool _isVOrg;

        public SmsRequestSession()
        {

        }

        public SmsRequestSession(SmsesRequestData data, bool needSession = false)
        {
            _smsRequestData = data;
            _needSession = needSession;
            _isVOrg = false;
        }

        /// <summary>
        /// V org mode: the VSmses URL is formatted with vOrgId on the host from VLoginModule's
        /// environment, without LoginTool headers.
        /// </summary>
        public SmsRequestSession(SmsesRequestData data, string vOrgId, bool needSession = false)
        {
            _smsRequestData = data;
            _needSession = needSession;
            _vOrgId = vOrgId;
            _isVOrg = true;
        }

        public void SendSms(SessionType type)
        {
            // Host version type 1 forces the session step.
            if (LoginModule.Instance.GetUCHostVersionType() == 1)
            {
                _needSession = true;
            }

            if (_needSession && _session == null)
            {
                GetSession(type);
            }
            else
            {
                // Sends the data as set at construction; a null object goes out without a body.
                Send(_smsRequestData);
            }
        }

        private void Send(SmsesRequestData data)
        {
            string host = string.Empty;
            string path = string.Empty;

            if (_isVOrg)
            {
                host = UrlManager.GetVHost(VLoginModule.Instance.VUCEnvironment);
                path = "/v0.1" + string.Format(UrlManager.GetUrl(UrlManager.UriType.VSmses), _vOrgId);
            }
            else
            {
                host = LoginModule.Instance.GetUCHost();
                path = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Smses);
            }

            NetworkRequest request = new NetworkRequest(host, path, OnSendSmsCallback);
            if (!_isVOrg)
            {
                LoginTool.AddHeaders(request);
            }
            
            request.scheme = "https://";

            if (data != null)
            {
                request.data = JsonConvert.ToJson(data);
            }
            request.onRequestFinishedError += OnSendSmsError;
            request.Connect(this);
        }

        protected virtual void OnSendSmsCallback(HTTPRequest request, params object[] args)
        {

        }

        /// <summary>
        /// Logs the status code when a response exists, otherwise a fixed message, and does not
        /// retry.
        /// </summary>
        protected virtual void OnSendSmsError(HTTPRequest request, params object[] arg1)
        {
            if (request != null && request.Response != null)
            {
                Debug.LogError(request.Response.StatusCode);
            }
            else
            {
                Debug.LogError("## SendSms response is null");
            }
        }

        public override void OnSessionCallBack(SessionIDData data)
        {
            base.OnSessionCallBack(data);
            _smsRequestData.session_id = data.session_id;
            // A session that is not normal leaves the SMS unsent.
            if(data.is_normal)
            {
                Send(_smsRequestData);
            }
        }

        /// <summary>
        /// Does nothing when no request data was given, as with the parameterless constructor.
        /// </summary>
        protected virtual void SetIdentifyCode(string identifyCode)
        {
            if (_smsRequestData != null)
            {
                _smsRequestData.identify_code = identifyCode;
            }
        }

        public override void OnIdentifyCodeValidCallBack(bool status)
        {
            base.OnIdentifyCodeValidCallBack(status);
            if (status)
            {
                // Requires _session to be set; the SMS is not sent from here, only the session ID
                // in the request data is refreshed.
                _smsRequestData.session_id = _session.session_id;
            }
        }
    }
}
