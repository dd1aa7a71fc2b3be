/*
 * Body of the third-party token request. FacebookLogin and WeChatLogin set open_id and
 * source_plat, and WeChat also sets third_access_token, before sending.
 */
using System;

namespace PriviZo.Network.Login
{
    [Serializable]
    public class ThirdTokenRequestData
    {
        public string open_id;
        public string app_id;
        public string source_plat;
        public string third_access_token;
        public string org_name;
        public string default_register_org_name;
        public int node;
        public string imei;
        public string realm;
        public string device_type;
        public string device_desc;
    }
}
