/*
 * Supplies service endpoints, some read at run time from a key|value text file in streaming assets
 * and the rest built into the code. LoadNetUrl fills the shared dicNet dictionary, reading the
 * file directly on most platforms and through a blocking WWW request on Android. GetCsUrl maps a
 * CsUriType to a config key and reads it from dicNet, loading the file first whenever the
 * dictionary is empty. GetHost, GetVHost, GetThirdPlat and GetUrl(UriType) return fixed host
 * names, base addresses, relative paths or format templates chosen by enum, and an empty string
 * for any enum value without a case.
 */
namespace PriviZo.Network
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using UnityEngine;

    public static class UrlManager
    {
        /// <summary>
        /// Maps config keys to values and is filled only by LoadNetUrl and WWWGetText. Lookups
        /// reload the file while the dictionary is empty, so a file with no usable lines is read
        /// again on every such call.
        /// </summary>
        internal static Dictionary<string, string> dicNet = new Dictionary<string, string>();
        /// <summary>
        /// This field is public and writable, so it can point at another file before the first
        /// load. The streaming assets path is resolved once, when the class is initialized.
        /// </summary>
        public static string ContentConfigPath = string.Format("{0}/RallaTorPlugin/Login/HelperNetUrl.ini", Application.streamingAssetsPath);
        /// <summary>
        /// Ends with the token query parameter, so callers append the token value directly.
        /// </summary>
        public const string NDEdmodoLoginUrl = "https://aq.learnhub.example/oauth/inject-token.html?type=edmodo&token=";

        /// <summary>
        /// Clears the dictionary before reading, so a reload replaces every entry. Any exception,
        /// such as a missing file, is logged, and the dictionary keeps only the entries added
        /// before the failure.
        /// </summary>
        internal static void LoadNetUrl()
        {
            string[] lines;
            int separatorIndex;
            try
            {
                if (dicNet == null)
                {
                    dicNet = new Dictionary<string, string>();
                }
                dicNet.Clear();
                string contentConfigPath = ContentConfigPath;
                if (string.IsNullOrEmpty(contentConfigPath))
                {
                    Debug.LogError("WebResPath is null");
                }
                else
                {
                    Debug.Log("WebResPath:" + contentConfigPath);
                    // On Android the streaming assets path is not a plain file path that File can
                    // read, so the text is fetched through WWW instead.
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        WWWGetText(contentConfigPath);
                    }
                    else
                    {
                        // Reading with UTF-8 keeps non-ASCII characters in values intact. Each
                        // line is logged before it is parsed.
                        lines = File.ReadAllLines(contentConfigPath, Encoding.UTF8);
                        foreach (string line in lines)
                        {
                            Debug.Log("WebResPath LiNE:" + line);
                            // Empty lines are skipped first because reading line[0] on an empty
                            // string would throw.
                            if (!string.IsNullOrEmpty(line))
                            {
                                separatorIndex = line.IndexOf('|');
                                // Lines starting with # are comments, and a line needs at least
                                // one '|' to count. Splitting at the first '|' lets the value
                                // contain '|' itself, so A|b|c stores key A with value b|c. A
                                // later line with the same key overwrites the earlier one.
                                if ((line[0] != '#') && (separatorIndex >= 0))
                                {
                                    dicNet[line.Substring(0, separatorIndex)] = line.Substring(separatorIndex + 1);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        private static void WWWGetText(string path)
        {
            using (WWW www = new WWW(path))
            {
                // Spins until the request completes, so the load blocks the calling thread for its
                // whole duration.
                while (!www.isDone)
                {
                }
                // A failed request is only logged and leaves dicNet empty, so the next lookup
                // tries loading again.
                if (www.error == null)
                {
                    // ReadLine accepts both \n and \r\n endings, so the file can use either line
                    // ending style.
                    StringReader reader = new StringReader(www.text);
                    Debug.Log("WebResPath234234:");
                    string line = string.Empty;
                    while (null != (line = reader.ReadLine()))
                    {
                        Debug.Log("WebResPath:" + line);
                        if (!string.IsNullOrEmpty(line))
                        {
                            int index = line.IndexOf('|');
                            if ((line[0] != '#') && (index >= 0))
                            {
                                dicNet[line.Substring(0, index)] = line.Substring(index + 1);
                            }
                        }
                    }
                    reader.Close();
                }
                else
                {
                    Debug.LogError("LoadLoginConfig Error:" + www.error);
                }
            }
        }

        /// <summary>
        /// Looks up the configured value for the given type. Types with no case, such as None,
        /// Baidu_PPT and Baidu_Image, return an empty string. A missing key is logged by
        /// GetUrl(string) and also produces an empty string.
        /// </summary>
        public static string GetCsUrl(CsUriType csUriType)
        {
            // The first lookup, or any lookup after an empty load, reads the config file.
            if ((dicNet == null) || (dicNet.Count == 0))
            {
                LoadNetUrl();
            }
            string uriString = "";
            try
            {
                switch (csUriType)
                {
                    // Each case names the config file key that holds the URL. Adding a CsUriType
                    // member needs both a case here and a matching line in the file.
                    case CsUriType.Esp_Host:
                        uriString = GetUrl("ESPHOST");
                        break;

                    case CsUriType.Question_Host:
                        uriString = GetUrl("QUESTIONHOST");
                        break;

                    case CsUriType.Cs_Host:
                        uriString = GetUrl("CONTENTHOST");
                        break;

                    case CsUriType.Cs_K12_Info:
                        uriString = GetUrl("K12_INFO");
                        break;

                    case CsUriType.Cs_Chapter_Info:
                        uriString = GetUrl("CHAPTER_INFO");
                        break;

                    case CsUriType.Cs_Tech_Mat:
                        uriString = GetUrl("TEACHING_MAT");
                        break;

                    case CsUriType.Cs_Course_Info:
                        uriString = GetUrl("COURSE_INFO");
                        break;

                    case CsUriType.Cs_Download:
                        uriString = GetUrl("CS_DOWNLOAD");
                        break;

                    case CsUriType.Lc_Resource_Courseware:
                        uriString = GetUrl("RESOURCE_COURSEWARE");
                        break;

                    case CsUriType.Lc_Resource_Ebooks:
                        uriString = GetUrl("RESOURCE_EBOOK");
                        break;

                    case CsUriType.Lc_Resource_Media:
                        uriString = GetUrl("RESOURCE_MEDIA");
                        break;

                    case CsUriType.Lc_Resource_3DModel:
                        uriString = GetUrl("RESOURCE_3DMODEL");
                        break;

                    case CsUriType.Lc_Resource_3DModelType:
                        uriString = GetUrl("RESOURCE_3DMODELTYPE");
                        break;

                    case CsUriType.Lc_Resource_Question:
                        uriString = GetUrl("RESOURCE_QUESTION");
                        break;

                    case CsUriType.Lc_Resource_Question_Normal:
                        uriString = GetUrl("RESOURCE_QUESTION_NORMAL");
                        break;

                    case CsUriType.Lc_Resource_GameQuestion:
                        uriString = GetUrl("RESOURCE_GAMEQUESTION");
                        break;

                    case CsUriType.Lc_Resource_GameQuestion_Normal:
                        uriString = GetUrl("RESOURCE_GAMEQUESTION_NORMAL");
                        break;

                    case CsUriType.Lc_Resource_CoursewareTemplate:
                        uriString = GetUrl("RESOURCE_COURSEWARETEMPLATE");
                        break;

                    case CsUriType.Lc_Resource_VRResource:
                        uriString = GetUrl("RESOURCE_VRRESOURCE");
                        break;

                    case CsUriType.Lc_Resource_VRCourseware:
                        uriString = GetUrl("RESOURCE_VRCOURSEWARE");
                        break;

                    case CsUriType.Lc_Resource_WordCard:
                        uriString = GetUrl("RESOURCE_WORDCARD");
                        break;

                    case CsUriType.Local_Resource_Subject:
                        uriString = GetUrl("RESOURCE_LOCAL_SUBJECT_TOOL");
                        break;

                    case CsUriType.VL_Resource:
                        uriString = GetUrl("VL_RESOURCE");
                        break;

                    case CsUriType.Relation:
                        // This key is mixed-case and must match the file exactly, because
                        // dictionary lookups are case-sensitive.
                        uriString = GetUrl("Relation");
                        break;

                    case CsUriType.ThreeDModelAni:
                        uriString = GetUrl("RESOURCE_THREEDANI");
                        break;

                    case CsUriType.VL_Client:
                        uriString = GetUrl("VLCLIENT");
                        break;
                    case CsUriType.Cdncs_Host:
                        uriString = GetUrl("CDNCSHOST");
                        break;

                }
            }
            catch (Exception)
            {
                // Reached only if a lookup throws. The type name is logged and the empty default
                // is returned.
                Debug.LogError(csUriType + " is null");
            }
            return uriString;
        }

        /// <summary>
        /// Returns a bare host name without scheme or path. UC_PreProdHost and UC_DYEJIA have no
        /// case and give an empty string.
        /// </summary>
        public static string GetHost(HostType hostType)
        {
            string str = "";
            try
            {
                if ((dicNet == null) || (dicNet.Count == 0))
                {
                    LoadNetUrl();
                }
                switch (hostType)
                {
                    case HostType.UC_Host093:
                        str = "aqapi.learnhub.example";
                        break;

                    case HostType.UC_HostPre093:
                        str = "ucbetapi.learnhub.example";
                        break;

                    case HostType.UC_Host100:
                        str = "a.learnhub.example";
                        break;

                    case HostType.UC_HostPre100:
                        str = "authbeta.learnhub.example";
                        break;

                    case HostType.UC_AWSUC093:
                        str = "awsuc.learnhub.example";
                        break;

                    case HostType.UC_AWSAUTH100:
                        str = "awsauth.learnhub.example";
                        break;

                    case HostType.UC_AWSCA093:
                        str = "uc-awsca.learnhub.example";
                        break;

                    case HostType.UC_AWSCAAUTH100:
                        str = "awscaauth.learnhub.example";
                        break;

                    case HostType.UC_RENRELIA:
                        str = "aqapi.partner-region.example";
                        break;

                    case HostType.UC_WJT093:
                        str = "ucwjt.learnhub.example";
                        break;

                    case HostType.UC_AWJT100:
                        str = "awjt.learnhub.example";
                        break;
                }
            }
            catch (Exception)
            {
                Debug.LogError(hostType + " is null");
            }
            return str;
        }

        /// <summary>
        /// Unlike GetHost, this returns a full base address including the scheme and with no
        /// trailing slash. Every VUCHostType member has a case.
        /// </summary>
        public static string GetVHost(VUCHostType hostType)
        {
            string str = "";
            try
            {
                if ((dicNet == null) || (dicNet.Count == 0))
                {
                    LoadNetUrl();
                }
                switch (hostType)
                {
                    case VUCHostType.V_DEV:
                        str = "http://virtual-organization.dev.web.internal.example";
                        break;

                    case VUCHostType.V_DEBUG:
                        str = "http://virtual-organization.debug.web.internal.example";
                        break;

                    case VUCHostType.V_QA:
                        str = "http://virtual-organization.qa.web.taldanex.learnhub.example";
                        break;

                    case VUCHostType.V_BETA:
                        str = "https://ucvorg-beta.learnhub.example";
                        break;

                    case VUCHostType.V_PROD:
                        str = "https://ucvorg.learnhub.example";
                        break;

                    case VUCHostType.V_AWS:
                        str = "https://awsvorg.learnhub.example";
                        break;

                    case VUCHostType.V_AWSCA:
                        str = "https://vorg-awsca.learnhub.example";
                        break;

                    case VUCHostType.V_RENRELIA:
                        str = "https://vorg.partner-region.example";
                        break;

                    case VUCHostType.V_WJT:
                        str = "https://vorgwjt.learnhub.example";
                        break;
                }
            }
            catch (Exception)
            {
                Debug.LogError(hostType + " is null");
            }
            return str;
        }

        /// <summary>
        /// Returns third-party login templates whose numbered placeholders are filled with
        /// string.Format. For example, the login template takes a client id, a redirect address and
        /// a state, in that order.
        /// </summary>
        public static string GetThirdPlat(ThirdPlatUrl type)
        {
            string str = string.Empty;
            switch (type)
            {
                case ThirdPlatUrl.FacebookLogin:
                    str = "https://www.facebook.com/v3.2/dialog/oauth?client_id={0}&redirect_uri={1}&state={2}&response_type=token";
                    break;

                case ThirdPlatUrl.FacebookGetUserID:
                    // A relative path that is combined with the FacebookGetUserIDHost base and
                    // formatted with the access token.
                    str = "/me?access_token={0}";
                    break;

                case ThirdPlatUrl.FacebookGetUserIDHost:
                    str = "https://graph.facebook.com";
                    break;

                case ThirdPlatUrl.FacebookUserPicture:
                    // {0} takes a user id.
                    str = "http://graph.facebook.com/{0}/picture?type=large";
                    break;

                case ThirdPlatUrl.WeChatCode:
                    str = "https://open.weixin.qq.com/connect/qrconnect?appid={0}&redirect_uri={1}&response_type=code&scope=snsapi_login&state={2}";
                    break;

                // Takes the app id, the secret and then the code, in that order.
                case ThirdPlatUrl.WeChatToekn:
                    str = "https://api.weixin.qq.com/sns/oauth2/access_token?appid={0}&secret={1}&code={2}&grant_type=authorization_code";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Returns compiled-in paths and full URLs, several with numbered placeholders for
        /// string.Format. None and UserCenterThridPlatformLoginWeChatUrl have no case and produce
        /// an empty string.
        /// </summary>
        public static string GetUrl(UriType uriType)
        {
            string uriString = "";
            try
            {
                switch (uriType)
                {
                    case UriType.QQTPLoginURL:
                        // Ends with redirect_uri= so the redirect address is appended directly
                        // instead of being formatted in.
                        uriString = "https://graph.qq.com/oauth2.0/authorize?response_type=code&client_id=YOUR_QQ_CLIENT_ID&redirect_uri=";
                        break;

                    case UriType.WeiboTPLoginURL:
                        uriString = "https://api.weibo.com/oauth2/authorize?client_id=YOUR_WEIBO_CLIENT_ID&forcelogin=true&redirect_uri=";
                        break;

                    // The type placeholder {0} sits in the query string, and the rest of the
                    // address is fixed.
                    case UriType.RedirectURL:
                        uriString = "http://esp-sso.edu.web.taldanex.learnhub.example/redirect_third?sso_host=esp-sso.edu.web.taldanex.learnhub.example&type={0}&fromway=http://ppt-release.edu.web.taldanex.learnhub.example";
                        break;

                    case UriType.PPTRedirectURL:
                        uriString = "http://ppt-release.edu.web.taldanex.learnhub.example";
                        break;

                    case UriType.UserCenterBrarerLoginHost:
                        uriString = "esp-sso.edu.web.taldanex.learnhub.example";
                        break;

                    // Ends with session_id= so the session id is appended directly.
                    case UriType.UserCenterBearerTokenLoginUrl:
                        uriString = "/v0.1/get_token_info?session_id=";
                        break;

                    case UriType.Token:
                        uriString = "/tokens";
                        break;

                    case UriType.BearToken:
                        uriString = "/v0.93/bearer_tokens";
                        break;

                    // {0} is the path segment that names the bearer token to check, and TokenValid
                    // below uses the same shape for plain tokens.
                    case UriType.BearTokenValid:
                        uriString = "/bearer_tokens/{0}/actions/valid";
                        break;

                    case UriType.TokenValid:
                        uriString = "/tokens/{0}/actions/valid";
                        break;

                    case UriType.TokenClone:
                        uriString = "/tokens/{0}/actions/clone";
                        break;

                    // The state value fills {0}, and the redirect address is fixed in the
                    // template.
                    case UriType.EdmodoURL:
                        uriString = "https://api.edmodo.com/oauth/authorize?client_id=YOUR_EDMODO_CLIENT_ID&redirect_uri=https://edmodo-callback.aws.stg.partner-learning.example/vrdesktopapp&scope=basic&response_type=token&state={0}";
                        break;

                    case UriType.Smses:
                        uriString = "/smses";
                        break;

                    // {0} is the virtual organization segment, as it is in VToken and
                    // VMobileRegister.
                    case UriType.VSmses:
                        uriString = "/virtual_organizations/{0}/smses";
                        break;

                    // {0} fills auto_login, and the SmsRegister1_0 variant below uses a mobiles
                    // path with the same parameter.
                    case UriType.SmsRegister0_93:
                        uriString = "/users?auto_login={0}";
                        break;

                    case UriType.SmsRegister1_0:
                        uriString = "/users/mobiles?auto_login={0}";
                        break;

                    case UriType.Session:
                        uriString = "/session";
                        break;

                    case UriType.VToken:
                        uriString = "/virtual_organizations/{0}/tokens";
                        break;

                    // Takes two arguments: {0} fills the organization segment and {1} fills the
                    // auto_login flag.
                    case UriType.VMobileRegister:
                        uriString = "/virtual_organizations/{0}/users?auto_login={1}";
                        break;

                    // {0} is the session segment, and the Valid variant below adds actions/valid
                    // to the same path.
                    case UriType.SessionIdentifyCode:
                        uriString = "/sessions/{0}/identify_code";
                        break;

                    case UriType.SessionIdentifyCodeValid:
                        uriString = "/sessions/{0}/identify_code/actions/valid";
                        break;

                    case UriType.ThirdTokens:
                        uriString = "/third_tokens";
                        break;

                    // The first format argument fills lang and the second fills auto_login, so
                    // Format with "en" and "true" gives /users/emails?auto_login=true&lang=en.
                    case UriType.EmailRegister:
                        uriString = "/users/emails?auto_login={1}&lang={0}";
                        break;

                    case UriType.EmailResetPassword:
                        uriString = "/emails/password/actions/reset?lang={0}";
                        break;
                }
            }
            catch (Exception)
            {
                Debug.LogError(uriType + " is null");
            }
            return uriString;
        }

        /// <summary>
        /// Dictionary lookup that logs and returns an empty string for a missing key instead of
        /// throwing. Callers therefore get empty output rather than an exception for unconfigured
        /// entries.
        /// </summary>
        private static string GetUrl(string key)
        {
            if (dicNet.ContainsKey(key))
            {
                return dicNet[key];
            }
            Debug.LogError(key + " is null");
            return string.Empty;
        }

        /// <summary>
        /// Members without a case in GetCsUrl return an empty string there.
        /// </summary>
        public enum CsUriType
        {
            None,
            Cs_K12_Info,
            Cs_Chapter_Info,
            Cs_Tech_Mat,
            Esp_Host,
            Question_Host,
            Cs_Course_Info,
            Cs_Host,
            Cs_Download,
            Lc_Resource_Courseware,
            Lc_Resource_Ebooks,
            Lc_Resource_Media,
            Lc_Resource_3DModel,
            Lc_Resource_3DModelType,
            Lc_Resource_Question,
            Lc_Resource_Question_Normal,
            Lc_Resource_GameQuestion,
            Lc_Resource_GameQuestion_Normal,
            Lc_Resource_CoursewareTemplate,
            Lc_Resource_VRResource,
            Lc_Resource_VRCourseware,
            Lc_Resource_WordCard,
            VL_Resource,
            Local_Resource_Subject,
            Baidu_PPT,
            Baidu_Image,
            Relation,
            ThreeDModelAni,
            VL_Client,
            Cdncs_Host
        }

        public enum HostType
        {
            UC_Host093,
            UC_HostPre093,
            UC_Host100,
            UC_HostPre100,
            UC_PreProdHost,
            UC_AWSUC093,
            UC_AWSAUTH100,
            UC_AWSCA093,
            UC_AWSCAAUTH100,
            UC_RENRELIA,
            UC_WJT093,
            UC_AWJT100,
            UC_DYEJIA
        }

        /// <summary>
        /// Selects a template in GetThirdPlat, and every member has a case.
        /// </summary>
        public enum ThirdPlatUrl
        {
            FacebookLogin,
            FacebookGetUserID,
            FacebookGetUserIDHost,
            FacebookUserPicture,
            WeChatToekn,
            WeChatCode
        }

        public enum UriType
        {
            None,
            QQTPLoginURL,
            WeiboTPLoginURL,
            RedirectURL,
            EdmodoURL,
            PPTRedirectURL,
            UserCenterBrarerLoginHost,
            UserCenterBearerTokenLoginUrl,
            Token,
            BearToken,
            BearTokenValid,
            UserCenterThridPlatformLoginWeChatUrl,
            TokenValid,
            TokenClone,
            Smses,
            VSmses,
            Session,
            VToken,
            SessionIdentifyCode,
            SessionIdentifyCodeValid,
            ThirdTokens,
            SmsRegister0_93,
            EmailRegister,
            EmailResetPassword,
            SmsRegister1_0,
            VMobileRegister
        }

        public enum VUCHostType
        {
            V_DEV,
            V_DEBUG,
            V_QA,
            V_BETA,
            V_PROD,
            V_AWS,
            V_AWSCA,
            V_RENRELIA,
            V_WJT
        }
    }
}
