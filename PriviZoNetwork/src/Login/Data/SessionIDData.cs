/*
 * Session and identify-code messages: a session request by type and device, the returned session,
 * and a code check with its status.
 */
using System;

namespace PriviZo.Network.Login.Data
{
    [Serializable]
    public class SessionRequestData
    {
        public int session_type;
        public string device_id;
    }

    [Serializable]
    public class SessionIDData
    {
        public string session_id;
        public string device_key;
        /// <summary>
        /// The SMS and SMS registration sessions send their pending request only when this is true.
        /// </summary>
        public bool is_normal;
    }

	[Serializable]
	public class IdentifyCodeValidRequestData
	{
		public string identify_code;
	}

	[Serializable]
	public class IdentifyCodeValidResultData
	{
		public bool status;
	}
}
