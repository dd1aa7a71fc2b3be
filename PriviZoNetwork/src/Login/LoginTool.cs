using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// Helpers shared by the account-server requests: headers, password hashing, callback
    /// arguments and copying a token answer into the login data.
    /// </summary>
    public static class LoginTool
    {
        /// <summary>
        /// Adds the SDP application id the account server expects on its requests.
        /// </summary>
        public static void AddHeaders(NetworkRequest request)
        {
            if (!string.IsNullOrEmpty(LoginModule.TALDANEX_APP_ID))
            {
                request.Headers["sdp-app-id"] = LoginModule.TALDANEX_APP_ID;
            }
        }

        /// <summary>
        /// The password never travels in plain text: the server is sent its MD5, in lower-case hex.
        /// </summary>
        public static string EncryptPassword(string password)
        {
            if (password == null)
            {
                return string.Empty;
            }
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(password)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public static T GetArg<T>(object[] args, int index)
        {
            if (args != null && index >= 0 && index < args.Length && args[index] is T)
            {
                return (T)args[index];
            }
            return default(T);
        }

        public static void ParseLoginInfo(LoginResponseData responseData, LoginData loginData)
        {
            loginData.loginResponseData = responseData;
            loginData.user_id = responseData.user_id;
            loginData.access_token = responseData.access_token;
            loginData.expires_at = responseData.expires_at;
            loginData.refresh_token = responseData.refresh_token;
            loginData.mac_key = responseData.mac_key;
            loginData.mac_algorithm = responseData.mac_algorithm;
            loginData.server_time = responseData.server_time;
            loginData.auth_id = responseData.auth_id;
            loginData.auth_items = responseData.auth_items;
        }

        /// <summary>
        /// Reads nonce, mac, request_uri and host from a signed header
        /// (MAC id="..",nonce="..",mac="..",request_uri="..",host=".."); null when one is missing.
        /// </summary>
        internal static LoginModule.TokenData TokenDataCreate(string data, string method)
        {
            var tokenData = new LoginModule.TokenData
            {
                nonce = Find(data, "nonce"),
                mac = Find(data, "mac"),
                request_uri = Find(data, "request_uri"),
                host = Find(data, "host"),
                http_method = method
            };
            if (tokenData.nonce == null || tokenData.mac == null || tokenData.request_uri == null || tokenData.host == null)
            {
                return null;
            }
            return tokenData;
        }

        private static string Find(string data, string name)
        {
            Match match = Regex.Match(data, "(?<![A-Za-z_])" + name + "=\"(.*?)\"");
            return match.Success ? match.Groups[1].Value : null;
        }
    }
}
