/*
 * Callbacks for the session and identify-code flow: the session reply, the code image as a
 * Texture2D and the check result, each paired with an error callback taking the HTTPRequest.
 * LoginRequestData is the login body; VLoginModule fills it, encrypting the password, and posts it
 * as JSON.
 */
using System;
using BestHTTP;
using PriviZo.Network.Json;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Network.Login
{
    public interface ISessionRequest
    {
		void OnSessionCallBack (PriviZo.Network.Login.Data.SessionIDData data);

		void OnIdentifyCodeTexCallBack (Texture2D tex);

		void OnIdentifyCodeValidCallBack (bool status);

		void OnSessionRequestError (HTTPRequest req, params object[] args);

		void OnIdentifyCodeRequestError (HTTPRequest req, params object[] args);

		void OnIdentifyCodeValidRequestError (HTTPRequest req, params object[] args);
    }

    [Serializable]
    public struct LoginRequestData
    {
        public string login_name;
        public string password;
        public string org_name;
        public string imei;
        public string device_type;
        public string device_desc;
        public string session_id;
        public string identify_code;

        public string tid;
    }
}
