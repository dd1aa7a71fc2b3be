/*
 * Third-party login payload that pairs the token response with the user's nick name.
 */
using System;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class TPLoginData
    {
        public LoginResponseData token;

        public TPLoginInfo info;
    }

    [Serializable]
    public class TPLoginInfo
    {
        public string nick_name;
    }
}
