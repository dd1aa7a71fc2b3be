/*
 * Serializable result of an email registration: the account's identity and creation time, access
 * and refresh tokens with expiry, a MAC key and algorithm, and server time.
 */
using System;

namespace PriviZo.Network.Login.Data
{
    [Serializable]
    public class EmailRegisterResponseData 
    {
        public string auth_id;
        public string email;
        public string user_name;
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
