/*
 * Serializable email registration data: credentials, org and nickname, plus the session ID, app
 * name and node ID sent with them.
 */
using System;

namespace PriviZo.Network.Login.Data
{
    [Serializable]
    public class EmailRegisterRequestData
    {
        public string email;
        public string password;
        public string org_name;
        public string nick_name;
        public string session_id;
        public string default_register_org_name;
        public string app_name;
        public int node_id;
    }
}
