/*
 * Token response body parsed by JsonUtility, which fills fields by matching names. Any field
 * absent from the JSON stays null.
 */
using System;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class LoginResponseData
    {
        public string user_id;
        public string access_token;
        public string expires_at;
        public string refresh_token;
        public string mac_key;
        public string mac_algorithm;
        public string server_time;
        public string auth_id;
        public string auth_items;
        public string region;
        public string warninig_code;
        public string user_items;
    }
}
