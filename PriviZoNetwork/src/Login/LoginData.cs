/*
 * Holds one signed-in user's account state: tokens and ids copied from the login response, the
 * display name, and free-form extras in args.
 */
using System;
using System.Collections.Generic;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class LoginData
    {
        public string nickName;

        /// <summary>
        /// Reads through loginRequestData, so it throws a NullReferenceException while that field
        /// is unset.
        /// </summary>
        public string orgname
        {
            get { return loginRequestData.org_name; }
        }

        public LoginRequestData loginRequestData;

        public LoginResponseData loginResponseData;

        public string username;

        public string password;

        public string user_id;

        public string auth_id;

        public string auth_items;

        public string access_token;

        public string refresh_token;

        public string mac_key;

        public string mac_algorithm;

        public string expires_at;

        public string server_time;

        //账户系统版本号
        public int ucHostVersion;

        public int ucHostEnvironment;

        /// <summary>
        /// Created with every instance. FacebookLogin stores the user_picture URL here.
        /// </summary>
        public Dictionary<string, object> args = new Dictionary<string, object>();

        public LoginData(string username, string password)
        {
           
        }
    }
}
