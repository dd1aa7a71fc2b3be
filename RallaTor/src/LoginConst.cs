/*
 * Holds the login plugin's shared constants: prefab names, resource and config paths, and
 * user-facing texts for errors, third-party login buttons and the SMS code button. GetErrorText
 * turns a server error code into a message, checking ServerCodeDic first and then a built-in table
 * of "UC/" codes.
 */
using System.Collections.Generic;

namespace RallaTor
{
    public static class LoginConst
    {
        /// <summary>
        /// const values are compiled into callers, unlike the static string fields below, which can
        /// be reassigned at runtime.
        /// </summary>
        public const string TpBtnPrefabName = "BtnTP";
        public const string TipPrefabName = "Tip";

        /// <summary>
        /// 登陆资源路径
        /// </summary>
        public static string LoginAssetPath = "/RallaTorPlugin/Login/";
        public static string LoginResPath = "RallaTorPlugin/";
        public static string LocalVisitorAccountPath = "VisitorLogin.json";
        public static string LoginConfigPath = "LoginConfig.ini";

        public static string TipNotNullStr = "用户名或密码不能为空";

        public static string REQUIRE_ARGUMENT = "缺少参数";
        public static string INVALID_ARGUMENT = "登录名格式不正确,只能包括字母、数字、_、.、@，最长50字符";
        public static string INVALID_LOGIN_NAME = "登录名格式不正确,只能包括字母、数字、_、.、@，最长50字符";
        public static string ORGNAME_INVALID = "组织名格式不正确,只允许字母、数字、_，最长50字符";
        public static string ACCOUNT_NOT_EXIST = "帐号不存在";
        public static string PASSWORD_NOT_CORRECT = "用户名或密码错误";
        public static string ACCOUNT_UN_ENABLE = "帐号未启用";
        public static string LOGIN_FAILURE = "登录失败";
        public static string SESSION_EXPIRED = "Session未创建或已过期";
        public static string SESSION_ID_NEED_FOR_ORG = "该组织登录需要session_id";
        public static string SESSION_TYPE_INVALID = "会话类型不正确";
        public static string IDENTIFY_CODE_REQUIRED = "需要验证码登录";
        public static string IDENTIFY_CODE_INVALID = "无效的验证码";
        public static string ACCOUNT_LOCKED = "帐号登录错误次数太多，被锁定！请5分钟后再登录！";
        public static string ORG_NOT_EXIST = "指定的组织不存在";


        /// <summary>
        /// 获取指定错误码的错误提示信息
        /// </summary>
        /// <param name="code">服务器返回的错误码</param>
        /// <returns></returns>
        public static string GetErrorText(string code)
        {
            // ServerCodeDic is checked first, so an entry there overrides the built-in text for
            // the same code. For example, with an empty dictionary "UC/ACCOUNT_LOCKED" yields
            // ACCOUNT_LOCKED, but once that key is added its value is returned instead. The empty
            // check also keeps null away from ContainsKey, which throws on a null key.
            if (!string.IsNullOrEmpty(code) && ServerCodeDic.ContainsKey(code))
            {
                return ServerCodeDic[code];
            }
            else
            {
                switch (code)
                {
                    // A null code maps to the tip that the username or password must not be empty.
                    case null:
                        return TipNotNullStr;
                    case "UC/REQUIRE_ARGUMENT":
                        return REQUIRE_ARGUMENT;
                    // INVALID_ARGUMENT and INVALID_LOGIN_NAME hold the same text, so both codes
                    // show one message.
                    case "UC/INVALID_ARGUMENT":
                        return INVALID_ARGUMENT;
                    case "UC/INVALID_LOGIN_NAME":
                        return INVALID_LOGIN_NAME;
                    case "UC/ORGNAME_INVALID":
                        return ORGNAME_INVALID;
                    case "UC/ACCOUNT_NOT_EXIST":
                        return ACCOUNT_NOT_EXIST;
                    case "UC/PASSWORD_NOT_CORRECT":
                        return PASSWORD_NOT_CORRECT;
                    case "UC/ACCOUNT_UN_ENABLE":
                        return ACCOUNT_UN_ENABLE;
                    case "UC/LOGIN_FAILURE":
                        return LOGIN_FAILURE;
                    case "UC/SESSION_EXPIRED":
                        return SESSION_EXPIRED;
                    case "UC/SESSION_ID_NEED_FOR_ORG":
                        return SESSION_ID_NEED_FOR_ORG;
                    case "UC/SESSION_TYPE_INVALID":
                        return SESSION_TYPE_INVALID;
                    case "UC/IDENTIFY_CODE_REQUIRED":
                        return IDENTIFY_CODE_REQUIRED;
                    case "UC/IDENTIFY_CODE_INVALID":
                        return IDENTIFY_CODE_INVALID;
                    case "UC/ACCOUNT_LOCKED":
                        return ACCOUNT_LOCKED;
                    case "UC/ORG_NOT_EXIST":
                        return ORG_NOT_EXIST;

                    // Unknown codes come back unchanged, so the caller shows the raw code.
                    default:
                        return code;

                }
            }

        }


        /// <summary>
        /// 服务端错误码对应提示信息
        /// </summary>
        public static Dictionary<string, string> ServerCodeDic = new Dictionary<string, string>();



        //输入框预设文字
        public static string LoginNameInputTip = "";

        public static string WeChatTips = "微信";
        public static string WeiboTips = "微博";
        public static string QQTips = "QQ";
        public static string EdmodoTips = "Edmodo";
        public static string FacebookTips = "facebook";




        /// <summary>
        /// Composite format string with one {0} placeholder, meant for string.Format.
        /// </summary>
        public static string SmsTimer = "重新获取({0})";
        public static string SmsSender = "获取验证码";
    } 
}
