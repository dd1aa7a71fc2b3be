using BestHTTP;
using PriviZo.Network.Login.Data;
using UnityEngine;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Base of the requests that may need an account-server session first: it fetches the session
    /// and keeps it; subclasses send once it has come.
    /// </summary>
    public class RequestWithSession : ISessionRequest
    {
        protected bool _needSession;
        protected SessionIDData _session;
        protected string _identifyCode;

        protected void GetSession(SessionType type)
        {
            new SessionRequestBase().GetSession(type, LoginModule.Device_id, this);
        }

        public virtual void OnSessionCallBack(SessionIDData data)
        {
            _session = data;
        }

        public virtual void OnIdentifyCodeTexCallBack(Texture2D tex)
        {
        }

        public virtual void OnIdentifyCodeValidCallBack(bool status)
        {
        }

        public virtual void OnSessionRequestError(HTTPRequest req, params object[] args)
        {
            Debug.LogError("## session request failed");
        }

        public virtual void OnIdentifyCodeRequestError(HTTPRequest req, params object[] args)
        {
        }

        public virtual void OnIdentifyCodeValidRequestError(HTTPRequest req, params object[] args)
        {
        }
    }
}
