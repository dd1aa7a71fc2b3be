/*
 * Request and response for registering by mobile number. SmsRegisterRequestSession fills
 * session_id from the session reply before sending the request; the response carries tokens, their
 * expiry, and a MAC key and algorithm.
 */
using System;

namespace PriviZo.Network.Login.Data
{
    [Serializable]
    public class SmsRegisterRequestData
    {
        public string mobile;
        public string password;
        public string mobile_code;
        public string nick_name;
        public string country_code;
        public string session_id;
        public string org_name;
    }

    [Serializable]
    public class SmsRegisterResponseData
    {
        public string auth_id;
        public string nick_name;
        public DateTime create_time;
        public string access_token;
        public DateTime expires_at;
        public string refresh_token;
        public string mac_key;
        public string mac_algorithm;
        public DateTime server_time;
    }
}
