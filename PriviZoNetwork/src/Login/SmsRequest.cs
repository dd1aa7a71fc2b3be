using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine;
using UnityEngine.Events;
using PriviZo.Network.Login.Data;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Its Send is stateless and never fetches a session; the session flow it inherits from
    /// SmsRequestSession is the one the login plug-in sends its SMS through.
    /// </summary>
    public class SmsRequest : SmsRequestSession
    {
        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callback"></param>
        public void Send(SmsesRequestData data, string vOrgID = "", UnityAction<HTTPRequest, object[]> callback = null)
        {
            string host = string.Empty;
            string path = string.Empty;

            // An empty or null organisation id selects the account server; any other value selects
            // the virtual-organisation host.
            bool isV0_93 = string.IsNullOrEmpty(vOrgID);
            if (!isV0_93)
            {
                host = UrlManager.GetVHost(VLoginModule.Instance.VUCEnvironment);
                path = "/v0.1" + string.Format(UrlManager.GetUrl(UrlManager.UriType.VSmses), vOrgID);
            }
            else
            {
                host = LoginModule.Instance.GetUCHost();
                path = LoginModule.Instance.GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Smses);
            }

            NetworkRequest request = new NetworkRequest(host, path);
            // Account-server headers are added only on that branch.
            if (isV0_93)
            {
                LoginTool.AddHeaders(request);
            }
            
            request.scheme = "https://";

            if (data != null)
            {
                request.data = JsonConvert.ToJson(data);
            }
            // The callback is attached to the final event, so it runs on success and failure.
            request.onRequestFinishedFinal += callback;
            request.Connect(this);
        }   
    }
}
