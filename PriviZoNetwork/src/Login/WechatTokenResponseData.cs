/*
 * WeChat token response. WeChatLogin uses openid and access_token, and expires_in stays a string
 * as received.
 */
using System;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class WeChatTokenResponseData
    {
        public string access_token;

        //微信登录过期时间
        public string expires_in;

        public string refresh_token;

        //微信的openid
        public string openid;

        public string scope;

        public string unionid;
    }
}
