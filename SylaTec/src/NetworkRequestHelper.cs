/*
 * Sends an HTTP request through NetworkRequest with an Authorization header from LoginModule and a
 * JSON Accept header. Both success and failure go back to a single caller callback. That callback
 * travels as the first element of the array given to Connect, and the shared static handlers
 * recover it with GetArg, so each request carries its own callback without static state.
 */
using System;
using System.Text;
using BestHTTP;
using PriviZo.Network;
using PriviZo.Network.Login;
using UnityEngine;
using HTTPRequest = BestHTTP.HTTPRequest;
namespace SylaTec
{
    /// <summary>
    ///  网络请求助手
    /// </summary>
    public static class NetworkRequestHelper
    {
        #region 普通请求

        // 通用请求
        public static bool Content(string host, string url, HTTPMethods methods, string data, LoginData _loginData, Action<string, HTTPRequestStates> callback)
        {
            // Returns false without sending when host or url is null or empty. True means only
            // that the request was started.
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(url))
            {
                return false;
            }
            var networkRequest = new NetworkRequest(host, url, CommonCallback, methods);
            var Ascii = LoginModule.Instance.GetLoginSHeader(_loginData, methods, url, host);
            networkRequest.Headers.Add("Authorization", Ascii);
            networkRequest.Headers.Add("Accept", "application/json");
            networkRequest.data = data;
            networkRequest.onRequestFinishedError = CommonCallBackError;
            networkRequest.Connect(new object[] { callback });
            return true;
        }
        private static void CommonCallback(HTTPRequest request, params object[] args)
        {
            // The whole response body is decoded as UTF-8 and passed on with the request state.
            string msg = Encoding.UTF8.GetString(request.Response.Data);
            GetArg<Action<string, HTTPRequestStates>>(args, 0)?.Invoke(msg, request.State);

        }
        private static void CommonCallBackError(HTTPRequest request, params object[] args)
        {
            // When there is no response, the text after "StatusCode:" is empty.
            string errorMsg = $"StatusCode:{request.Response?.StatusCode}";
            GetArg<Action<string, HTTPRequestStates>>(args, 0)?.Invoke(errorMsg, request.State);
        }

        #endregion


        private static T GetArg<T>(object[] args, int index)
        {
            // Returns default, which is null for a delegate type, when the slot is missing or
            // holds another type, so the ?.Invoke calls skip the callback.
            if (args != null && args.Length > index && args[index] != null && args[index] is T)
            {
                return (T)args[index];
            }

            return default(T);
        }
    }
}
