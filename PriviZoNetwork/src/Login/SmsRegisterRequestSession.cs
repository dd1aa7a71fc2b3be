/*
 * Registers an account by mobile number, first fetching a session when one is required. Register
 * either calls GetSession and waits for OnSessionCallBack, which stamps the session ID into the
 * request data, or posts at once; both paths end in RegisterRequest. RegisterRequest picks the V
 * org host and URL, or the UC host and a URL chosen by host version. It then posts the data as
 * JSON over HTTPS with overridable success and error handlers.
 */
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine.Events;
using PriviZo.Network.Login.Data;

namespace PriviZo.Network.Login
{
    public class SmsRegisterRequestSession : RequestWithSession
    {
        protected SmsRegisterRequestData _smsRegisterRequestData;
        protected SessionRequest _sessionManager = null;
        protected string _vOrgId;
        protected bool _isVOrg;

        public SmsRegisterRequestSession()
        {

        }
        
        public SmsRegisterRequestSession(SmsRegisterRequestData data, bool needSession = false)
        {
            _smsRegisterRequestData = data;
            _needSession = needSession;
            _isVOrg = false;
        }

        /// <summary>
        /// V org mode: the host comes from VLoginModule's environment and LoginTool headers are not
        /// added.
        /// </summary>
        public SmsRegisterRequestSession(SmsRegisterRequestData data, string vOrgId, bool needSession = false)
        {
            _smsRegisterRequestData = data;
            _needSession = needSession;
            _vOrgId = vOrgId;
            _isVOrg = true;
        }
        
        /// <summary>
        /// Copies the new session ID into the request and registers only if the session is normal,
        /// always with autologin true; otherwise nothing is sent from here.
        /// </summary>
        public override void OnSessionCallBack(SessionIDData data)
        {
            base.OnSessionCallBack(data);
            _smsRegisterRequestData.session_id = data.session_id;
            if(data.is_normal)
            {
                RegisterRequest(_smsRegisterRequestData, true);
            }
        }

        public void Register(bool autologin = false)
        {
            // Host version type 1 forces the session step even when the constructor did not ask
            // for one.
            if (LoginModule.Instance.GetUCHostVersionType() == 1)
            {
                _needSession = true;
            }

            // With no session yet the request waits for OnSessionCallBack, and the autologin
            // argument passed here is not carried over to it.
            if (_needSession && _session == null)
            {
                GetSession(SessionType.Register);
            }
            else
            {
                RegisterRequest(_smsRegisterRequestData, autologin);        
            }
        }
        
        private void RegisterRequest(SmsRegisterRequestData data, bool autologin)
        {
            string host = string.Empty;
            string path = string.Empty;

            if (_isVOrg)
            {
                host = UrlManager.GetVHost(VLoginModule.Instance.VUCEnvironment);
                // Formatted with _vOrgId and a fixed false, so the autologin argument does not
                // reach this path.
                path = "/v0.1" + string.Format(UrlManager.GetUrl(UrlManager.UriType.VMobileRegister), _vOrgId, false);
            }
            else
            {
                host = LoginModule.Instance.GetUCHost();
                string autologinPath = string.Empty;
                // Unknown version types fall back to the v0.93 URL.
                switch ((LoginModule.UCHostVersion) LoginModule.Instance.GetUCHostVersionType())
                {
                    case LoginModule.UCHostVersion.v0_93:
                    default:
                        autologinPath = UrlManager.GetUrl(UrlManager.UriType.SmsRegister0_93);
                        break;
                    case LoginModule.UCHostVersion.v1_0:
                        autologinPath = UrlManager.GetUrl(UrlManager.UriType.SmsRegister1_0);
                        break;
                }

                // autologin is formatted into the URL as "True" or "False", after the UC version
                // prefix.
                path = LoginModule.Instance.GetUCVersion() + string.Format(autologinPath, autologin);
            }

            NetworkRequest request = new NetworkRequest(host, path, OnSmsRegisterCallback);
            if (!_isVOrg)
            {
                LoginTool.AddHeaders(request);
            }
            
            request.scheme = "https://";

            // With null data the request goes out without a body.
            if (data != null)
            {
                request.data = JsonConvert.ToJson(data);
            }
            request.onRequestFinishedError += OnSmsRegisterError;
            request.Connect(this);
        }

        /// <summary>
        /// Virtual so derived classes can act on the parsed registration response.
        /// </summary>
        protected virtual void OnSmsRegisterCallback(HTTPRequest request, params object[] args)
        {
            SmsRegisterResponseData data = JsonConvert.ToObject<SmsRegisterResponseData>(request.Response.DataAsText);
        }

        protected virtual void OnSmsRegisterError(HTTPRequest arg0, params object[] arg1)
        {
        }
    }

}
