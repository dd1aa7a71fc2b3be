/*
 * Facebook user fields read by FacebookLogin: id becomes open_id and name becomes the nickname.
 */
using System;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class FacebookUserResponseData
    {
        public string name;
        public string id;
    }
}
