/*
 * Send-SMS request body, built from a mobile number and operation type, plus the SessionType codes
 * a session can be requested for.
 */
using System;

namespace PriviZo.Network.Login.Data
{
    [Serializable]
    public class SmsesRequestData
    {
        public string mobile;
        public string org_name;
        public string country_code;
        public string op_type = "0";
        public string session_id;
        public string identify_code;
        public string tid;

        public SmsesRequestData(string mobile, string op_type)
        {
            this.mobile = mobile;
            this.op_type = op_type;
        }
    }
}

namespace PriviZo.Network.Login
{
    public enum SessionType
    {
        Register = 0,
        Login,
        EmailFindPwd,
        /// <summary>
        /// Values restart here: SmsLogin is 11, PhoneFindPwd 12, ChangePhoneNum 13 and
        /// SmsIdentifyCode 14, while Login is 1 and EmailFindPwd 2.
        /// </summary>
        SmsLogin = 11,
        PhoneFindPwd,
        ChangePhoneNum,
        SmsIdentifyCode
    }
}
