/*
 * Describes one HTTP call for NetworkModule: target, method, JSON body, extra headers and three
 * handler slots (success, error and final) that OnResponse invokes. Connect wraps
 * NetworkModule.CHttp in a NetworkTask and keeps it so Stop can reach it. The args stored on the
 * request are passed to every handler.
 */
using BestHTTP;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PriviZo.Network
{
    public class NetworkRequest
    {
        public string scheme = "http://";
        public string host;

        /// <summary>
        /// 具体的功能的接口地址
        /// </summary>
        public string url;

        /// <summary>
        /// 请求头
        /// </summary>
        private Dictionary<string, string> headers;

        public HTTPMethods method;
        public string data;
        public UnityAction<HTTPRequest, object[]> onRequestFinished;
        public UnityAction<HTTPRequest, object[]> onRequestFinishedError;
        public UnityAction<HTTPRequest, object[]> onRequestFinishedFinal;

        private NetworkTask task;
        private string authorization;
        /// <summary>
        /// Set by OnResponse after the error handler runs, so that handler is not invoked twice.
        /// </summary>
        public bool errorActionHasCalled = false;
        private Action onGetIdentifyCode;

        public NetworkRequest()
        {}

        public NetworkRequest(string host, string url, UnityAction<HTTPRequest, object[]> callback = null, HTTPMethods method = HTTPMethods.Post)
        {
            this.host = host;
            this.url = url;
            onRequestFinished = callback;
            this.method = method;
        }

        public string Authorization
        {
            get { return authorization; }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null, even after null is assigned.
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get
            {
                if (headers == null)
                {
                    headers = new Dictionary<string, string>();
                }
                return headers;
            }
            set { headers = value; }
        }

        internal object[] args;

        public NetworkTask Connect(params object[] args)
        {
            this.args = args;
            task = NetworkTask.CreateTask(NetworkModule.Instance.CHttp(this, args), true);
            return task;
        }
      
        /// <summary>
        /// Reuses args from an earlier Connect or AddArgs. Without either, they are null.
        /// </summary>
        public NetworkTask Connect()
        {
            task = NetworkTask.CreateTask(NetworkModule.Instance.CHttp(this, args), true);
            return task;
        }

        public void AddArgs(params object[] args)
        {
            this.args = args;
        }


        /// <summary>
        /// task is set only by Connect, so calling Stop first throws a NullReferenceException.
        /// </summary>
        public void Stop()
        {
            task.Stop();
        }

        /// <summary>
        /// Clears the success and final handlers, leaving only the error handler on this request.
        /// </summary>
        internal void SetAuthorization(string str)
        {
            onRequestFinished = null;
            onRequestFinishedFinal = null;
            authorization = str;
        }
    }
}
