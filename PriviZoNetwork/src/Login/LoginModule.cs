/*
 * Keeps one shared login state for a Unity client of a user-center service and runs every way of
 * filling it: account-and-password login, refresh-token login, token clone and token validation
 * from a MAC authorization string, and third-party callbacks for WeChat, Facebook, Edmodo and a
 * bearer-token path. Each path builds a request through NetworkRequest or a helper request class.
 * On success, the callback stores the result in Login, sets isLogin and fires the public
 * completion delegate; failures go to the matching failure delegate. SetUCHost picks the host and
 * version that UCHost, GetUCVersion and every built LoginData rely on. GetLoginSHeader later signs
 * requests with the stored mac_key and access_token.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using PriviZo.Network.Login;
using PriviZo.Network.Login.Data;
using UnityEngine;
using UnityEngine.Events;
using Object = System.Object;
using System.Text.RegularExpressions;
using PriviZo.Network.Json;

namespace PriviZo.Network.Login
{
    /// <summary>
    /// 登录模块接口
    /// </summary>
    public class LoginModule
    {
        /// <summary>
        /// Holds the raw response text of the last refresh-token call, written in
        /// OnRefreshTokenSCallback and exposed through DataString; it stays empty until such a
        /// response arrives.
        /// </summary>
        private string _dataString = string.Empty;

        /// <summary>
        /// Created on the first read of Instance and returned unchanged afterwards.
        /// </summary>
        private static LoginModule _instance;

        private static readonly object locker = new object();

        /// <summary>
        /// 获取单例实例(支持对象第三方平台登陆方式)
        /// </summary>
        public static LoginModule Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        _instance = new LoginModule();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 登录信息
        /// </summary>
        private LoginData _login;

        /// <summary>
        /// Never returns null: the first read creates a LoginData with blank username and password,
        /// so the getters below and CLogoff can dereference it before any login completes. Every
        /// success path replaces the whole object through the setter.
        /// </summary>
        internal LoginData Login
        {
            get
            {
                if (_login == null)
                {
                    _login = new LoginData("", "");
                }
                return _login;
            }
            set { _login = value; }
        }

        //=================Bearer Search login==================

        /// <summary>
        /// Bearer登录信息
        /// </summary>
        private LoginData _bearerLogin;
        /// <summary>
        /// Set only by OnTPLoginBearerLogin; GetLoginAccessToken sends nothing until it is true,
        /// because it needs _bearerLogin.access_token for its Authorization header.
        /// </summary>
        private bool _hasBearerToken;

        /// <summary>
        /// 获取Bearer登录信息
        /// </summary>
        public LoginData BearerLoginData
        {
            get { return _bearerLogin; }
        }

        ///<summary>
        ///获取datastring
        ///</summary>
        public string DataString
        {
            get { return _dataString; }
        }

        //=================Bearer Search login==================
        /// <summary>
        /// 是否已经登录
        /// </summary>
        public bool isLogin;
        /// <summary>
        /// 获取登录信息
        /// </summary>
        /// <returns></returns>
        public LoginData GetLoginData()
        {
            // Returns the live shared object rather than a copy, so a caller that edits its fields
            // changes the module's own state.
            return Login;
        }
        /// <summary>
        /// 获取昵称
        /// </summary>
        /// <returns></returns>
        public string GetNickName()
        {
            return this.Login.nickName;
        }
        /// <summary>
        /// 获取用户名
        /// </summary>
        /// <returns></returns>
        public string GetUserName()
        {
            return Login.username;
        }
        /// <summary>
        /// 获取密码
        /// </summary>
        /// <returns></returns>
        private string GetPassword()
        {
            return Login.password;
        }

        /// <summary>
        /// Reads the password inside loginRequestData, which CLoginS fills with the
        /// LoginTool.EncryptPassword result, whereas GetPassword reads LoginData.password.
        /// </summary>
        private string GetPasswords()
        {
            return Login.loginRequestData.password;
        }

        /// <summary>
        /// 获取用户ID
        /// </summary>
        /// <returns></returns>
        public string GetUserId()
        {
            return Login.user_id;
        }

        /// <summary>
        /// 获取accesstoken
        /// </summary>
        /// <returns></returns>
        public string GetAccessToken()
        {
            return Login.access_token;
        }

        /// <summary>
        /// 获取refreshtoken
        /// </summary>
        /// <returns></returns>
        public string GetRefreshToken()
        {
            return Login.refresh_token;
        }

        /// <summary>
        /// 获取mackey
        /// </summary>
        /// <returns></returns>
        public string GetMackey()
        {
            return Login.mac_key;
        }
        /// <summary>
        /// 服务器返回的是十位数时间戳
        /// </summary>
        /// <returns></returns>
        public string GetServerTime()
        {
            return Login.server_time;
        }


        /// <summary>
        /// 获取过期时间
        /// </summary>
        /// <returns></returns>
        public string GetExpiresTime()
        {
            return Login.expires_at;
        }


        /// <summary>
        /// UC SDP配置的SDP_APP_ID。
        /// </summary>
        public static string TALDANEX_APP_ID { get; set; }

        /// <summary>
        /// UC SDP配置的Device_id。
        /// </summary>
        public static string Device_id { get; set; }


        /// <summary>
        /// 微信AppSecert
        /// </summary>
        public static string WeChatAppSecret { get; set; }


        /// <summary>
        /// Cached host; an empty value means no host has been chosen yet.
        /// </summary>
        private string _uchost;
        //设置用户中心地址
        private UCHostVersion _ucHostVersion;
        private UCHostEnvironment _ucHostEnvironment;
        /// <summary>
        /// If no host has been chosen, the first read calls SetUCHost with its defaults (v0_93,
        /// PROD), which also overwrites _ucHostVersion and _ucHostEnvironment. To use another
        /// environment or version, call SetUCHost before any request.
        /// </summary>
        private string UCHost
        {
            get
            {
                if (string.IsNullOrEmpty(_uchost))
                {
                    SetUCHost();
                }
                return _uchost;
            }
            set { _uchost = value; }
        }
        /// <summary>
        /// 获取UC地址
        /// </summary>
        /// <returns></returns>
        public string GetUCHost()
        {
            return UCHost;
        }

        /// <summary>
        /// 获取UC认证类型
        /// </summary>
        /// <returns></returns>
        public int GetUCHostVersionType()
        {
            // Returns the enum's underlying number, for example 1 for v1_0. The login paths copy
            // the same number into LoginData.ucHostVersion.
            return (int)_ucHostVersion;
        }

        /// <summary>
        /// 获取环境类型
        /// </summary>
        /// <returns></returns>
        public int GetUCEnvironmentType()
        {
            return (int)_ucHostEnvironment;
        }

        /// <summary>
        /// 设置用户中心域名地址。
        /// </summary>
        public void SetUCHost(UCHostVersion uchostVer = UCHostVersion.v0_93, UCHostEnvironment env = UCHostEnvironment.PROD)
        {
            // Both choices are stored first because GetUCVersion and every LoginData built later
            // read these fields, not the parameters.
            _ucHostVersion = uchostVer;
            _ucHostEnvironment = env;
            // PROD and any environment without a case keep UC_Host093. For example, ALPHA and
            // RELEASE (an alias of PROD) resolve exactly like PROD, and TEST, being PREPROD, gives
            // UC_HostPre093.
            var hostType = UrlManager.HostType.UC_Host093;
            switch (_ucHostEnvironment)
            {
                case UCHostEnvironment.PROD:
                    break;
                case UCHostEnvironment.PREPROD:
                    hostType = UrlManager.HostType.UC_HostPre093;
                    break;
                case UCHostEnvironment.AWSUC:
                    hostType = UrlManager.HostType.UC_AWSUC093;
                    break;
                case UCHostEnvironment.UC_AWSCA:
                    hostType = UrlManager.HostType.UC_AWSCA093;
                    break;
                case UCHostEnvironment.DYEJIA:
                    hostType = UrlManager.HostType.UC_DYEJIA;
                    break;
                case UCHostEnvironment.UCWJT:
                    hostType = UrlManager.HostType.UC_WJT093;
                    break;
            }
            // Only the environment chooses the host; the version only affects the path prefix
            // returned by GetUCVersion.
            UCHost = UrlManager.GetHost(hostType);
        }

        internal string GetUCVersion()
        {
       
            // This prefix starts every user-center request path. v1_0 (also named VERSION_NEW)
            // gives "/v1.0", while v0_93 and STD both keep "/v0.93".
            var v = "/v0.93";
            switch (_ucHostVersion)
            {
                case UCHostVersion.v0_93:
                    break;
                case UCHostVersion.v1_0:
                    v = "/v1.0";
                    break;
            }
            return v;
        }

        /// <summary>
        /// UC SDP初始化
        /// </summary>
        public void Init(string taldanexAppId = "",string device_id="")
        {
            // Stored in static properties, so the values are shared process-wide and overwritten
            // on every call. Called with no arguments, both become empty strings.
            TALDANEX_APP_ID = taldanexAppId;
            Device_id = device_id;
        }

        //===========Search Login===============

        void OnTPLoginBearerLogin(LoginData loginData)
        {
            // Records the bearer credentials that GetLoginAccessToken later puts into its
            // Authorization header.
            _hasBearerToken = true;
            _bearerLogin = loginData;
        }
        //h5 login
        /// <summary>
        /// 通过游戏中心帐号登陆
        /// </summary>
        /// <param name="username"> 用户名</param>
        /// <param name="password"> 密码</param>
        /// <param name="orgname"> 机构名</param>
        /// <param name="args"> 扩展参数</param>
        public void CLogin(string username = null, string password = null, string orgname = "ND", params object[] args)
        {
            // Wraps CLoginS. On success, the returned data becomes the shared Login and
            // onLoginComplete receives the caller's args unchanged. The failure delegate is read
            // when this call is made, so assigning onLoginFailed afterwards does not affect this
            // request.
            CLoginS(username, password, orgname, loginData =>
            {
                isLogin = true;
                Login = loginData;
                onLoginComplete?.Invoke(args);
            }, onLoginFailed);
        }

        /// <summary>
        /// 游戏中心登录 返回之前请求传过来的HTTPRequest物件 以及token数据
        /// </summary>
        /// <param name="loginInfo"></param>
        /// <param name="args"> 扩展参数</param>
        public void CLogin(LoginData loginInfo, params object[] args)
        {
            // Sends the caller's LoginData as it stands, without the '@' organisation handling or
            // password encryption that CLoginS applies.
            LoginRequest.CLoginS(loginInfo, loginData =>
            {
                isLogin = true;
                Login = loginData;
                if (onLoginComplete != null) onLoginComplete(args);
            },onLoginFailed).Connect();
        }
        /// <summary>
        /// 登出
        /// </summary>
        public void CLogoff()
        {
	
            // The handler fires only if a login was active, and it fires before the fields are
            // cleared, so it can still read the old user id and tokens.
            if (onLogoffComplete != null && isLogin)onLogoffComplete();
        
            // Clears credential fields in place instead of replacing Login, so nickName and
            // username keep their values after logoff.
            isLogin = false;
            Login.loginRequestData.login_name = null;
            Login.loginRequestData.password = null;
            Login.password = null;
            Login.user_id = null;
            Login.access_token = null;
            Login.refresh_token = null;
            Login.mac_key = null;
            Login.expires_at = null;
            Login.server_time = null;
        }

        /// <summary>
        /// 用refreshtoken登录，成功后可以调用LoginModule.GetAccessToken()来获取token
        /// </summary>
        /// <param name="username">登录我爸游戏中心的用户名</param>
        /// <param name="refreshToken"></param>
        /// <param name="persist"></param>
        /// <param name="args"></param>
        public void RefreshTokenLogin(string username, string refreshToken, int persist = 0, params object[] args)
        {
            // Copies the caller's username onto the returned data before storing it, so
            // GetUserName still answers after a refresh login.
            RefreshTokenS(refreshToken, persist, loginData =>
            {
                loginData.username = username;
                isLogin = true;
                Login = loginData;
                if (onLoginComplete != null) onLoginComplete(args);
            }, onLoginFailed);
        }

        public void RefreshTokenS(string refreshToken, int persist = 0, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            // The builder is formatted from an empty string, so the request body is always empty;
            // the refresh token travels in the path instead.
            var sb = new StringBuilder();
            sb.AppendFormat(""
                );
            var header = new Dictionary<string, string>();
            header["Content-Type"] = "application/json";
            header["Accept"] = "application/json";
            // With v0_93, refresh token "abc" and persist 1, the path is "/v0.93", then the Token
            // path from UrlManager, then "/abc/actions/refresh?persist=1".
            var requestUri = GetUCVersion() + UrlManager.GetUrl(UrlManager.UriType.Token) + "/" + refreshToken + "/actions/refresh?persist=" + persist;
            var request = new NetworkRequest(UCHost, requestUri, OnRefreshTokenSCallback, HTTPMethods.Post)
            {
                data = sb.ToString(),
            };
            // The caller's error delegate is attached to the request. The success callback travels
            // as the first connect argument, where OnRefreshTokenSCallback reads it back.
            request.onRequestFinishedError += error;
            request.scheme = "https://";
            LoginTool.AddHeaders(request);
            request.Connect(new object[] { callback });
            
        }

        /// <summary>
        /// The status code is not inspected here: any response body is stored in _dataString and
        /// parsed into LoginData. When there is no response, nothing is called.
        /// </summary>
        private void OnRefreshTokenSCallback(HTTPRequest request, params object[] args)
        {
            if (request.Response != null)
            {
                string data = request.Response.DataAsText;
                _dataString = data;

                LoginData loginData = JsonConvert.ToObject<LoginData>(data);

                if (args != null && args.Length > 0)
                {
                    // Takes the callback from args[0], where RefreshTokenS placed it; a null entry
                    // skips the call. This method never updates Login or isLogin;
                    // RefreshTokenLogin's callback does that.
                    var callback = LoginTool.GetArg<UnityAction<LoginData>>(args, 0);
                    if (callback != null)
                    {
                        callback(loginData);
                    }
                }
            }
        }

        /// <summary>
        /// 获取LoinSHeader（非CDN验证 国资委）
        /// </summary>
        /// <param name="method"></param>
        /// <param name="url"></param>
        /// <param name="host"></param>
        public string GetLoginHeader(HTTPMethods method, string url, string host)
        {
            // Signs with whatever the shared Login currently holds. Because Login is never null, a
            // header string is always computed.
            return GetLoginSHeader(Login, method, url, host);
        }

        /// <summary>
        /// The field names match the JSON keys that TokenLogin writes by hand. GetTokenValidS and
        /// GetTokenCloneS serialize an instance made by LoginTool.TokenDataCreate as the request
        /// body.
        /// </summary>
        internal class TokenData
        {
            public string mac;
            public string nonce;
            public string http_method;
            public string request_uri;
            public string host;
        }

        public bool GetTokenClone(string data, string method = "GET", UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            // Unlike GetTokenCloneS alone, this stores the result in Login and sets isLogin before
            // invoking the caller's callback. It returns GetTokenCloneS's result, which is true
            // only once a request was handed off.
            return GetTokenCloneS(data, method, loginData =>
            {
                isLogin = true;
                Login = loginData;
                if (callback != null) callback(loginData);
            }, error);
        }


        /// <summary>
        /// The alias members share numbers with the primary names: QQ 0, WEIXIN 1, WEIXINSERVER 2,
        /// SINAWB 3, EDMODO 4, FACEBOOK 5. For example, WECHAT_WEB equals WEIXIN, so it takes the
        /// WeChat branch in every switch.
        /// </summary>
        public enum ThirdPlatformType
        {
            QQ = 0,
            WEIXIN,//公众号登陆，游戏里渠道登陆方式只用这个
            WEIXINSERVER,//微信服务器
            SINAWB,//微博
            EDMODO,
            FACEBOOK,
            WeChat = WEIXIN, WeChatSub = WEIXINSERVER, weibo = SINAWB, Edmodo = EDMODO, Facebook = FACEBOOK,
            SINA = SINAWB, WECHAT_WEB = WEIXIN, WECHAT_LOCAL = WEIXINSERVER, // the names the login plug-in uses
        }

        /// <summary>
        /// 用户中心环境
        /// </summary>
        public enum UCHostEnvironment
        {
            /// <summary>
            /// Values run from PROD 0 to ALPHA 6; TEST and RELEASE are aliases for PREPROD and
            /// PROD. These numbers are what GetUCEnvironmentType returns and what
            /// LoginData.ucHostEnvironment stores.
            /// </summary>
            PROD = 0,
            PREPROD,
            AWSUC,
            UC_AWSCA,
            DYEJIA,
            UCWJT,
            ALPHA,
            TEST = PREPROD,
            RELEASE = PROD,
        }

        /// <summary>
        /// 用户中心版本
        /// </summary>
        public enum UCHostVersion
        {
            /// <summary>
            /// STD has value 2 and VERSION_NEW aliases v1_0; GetUCVersion only distinguishes v1_0
            /// from everything else.
            /// </summary>
            v0_93 = 0,
            v1_0,
            STD,
            VERSION_NEW = v1_0,
        }

        /// <summary>
        /// 获取第三方平台登录URL
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetThirdPlatformLoginURL(ThirdPlatformType type)
        {
            // Only QQ and Weibo reach the concatenation below; WeChat, Edmodo and Facebook return
            // a ready URL, and unknown values return an empty string.
            string baseUrl, redirectUrl;
            switch (type)
            {
                case ThirdPlatformType.QQ:
                    baseUrl = UrlManager.GetUrl(UrlManager.UriType.QQTPLoginURL);
                    // The RedirectURL entry is used as a format string with the platform key ("qq"
                    // here, "sinawb" for Weibo) inserted at {0}.
                    redirectUrl = string.Format(UrlManager.GetUrl(UrlManager.UriType.RedirectURL), "qq");
                    break;
                //微信
                case ThirdPlatformType.WEIXIN:
                case ThirdPlatformType.WEIXINSERVER:
                                return UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.WeChatCode);
                case ThirdPlatformType.SINAWB:
                    baseUrl = UrlManager.GetUrl(UrlManager.UriType.WeiboTPLoginURL);
                    redirectUrl = string.Format(UrlManager.GetUrl(UrlManager.UriType.RedirectURL), "sinawb");
                    break;
                case ThirdPlatformType.EDMODO:
                    return UrlManager.GetUrl(UrlManager.UriType.EdmodoURL);
                case ThirdPlatformType.FACEBOOK:
                                return UrlManager.GetThirdPlat(UrlManager.ThirdPlatUrl.FacebookLogin);
                    default:
                    return string.Empty;
            }

            // Percent-encodes the whole redirect URL, so it can be appended directly after baseUrl
            // without its own '?', '&' or '/' breaking the outer URL.
            string escapeRedirectUrl = WWW.EscapeURL(redirectUrl);

            string url = baseUrl + escapeRedirectUrl;

            return url;
        }

        /// <summary>
        /// 第三方平台登录回调
        /// </summary>
        /// <param name="responseData"></param>
        /// <param name="type"></param>
        /// <param name="args"></param>
        public void OnTPLoginCallBack(Object responseData, ThirdPlatformType type, params object[] args)
        {
            // Any exception is logged and then rethrown, so callers still see it.
            try
            {
               
                switch (type)
                {
                        // WEIXINSERVER falls through to SINAWB and default, so it takes the
                        // bearer-token path; so does QQ, since it has no case of its own.
                        case ThirdPlatformType.WEIXINSERVER:
                        
                    case ThirdPlatformType.SINAWB:
                    default:
                        // The response object's text form is used as the session id appended to
                        // the bearer login URL.
                        GetLoginAccessToken(responseData.ToString(), args);
                        break;
                    case ThirdPlatformType.EDMODO:
                        EdmodoLogin(responseData.ToString(), args);
                        break;
                    // WEIXIN and FACEBOOK pass the object itself, which must be a
                    // ThirdTokenRequestData; any other type is silently ignored by those methods.
                    case ThirdPlatformType.WEIXIN:
                        //第三方登录
                        WeChatLogin(responseData, args);
                        break;
                    case ThirdPlatformType.FACEBOOK:
                        FacebookLogin(responseData, args);
                        break;
                }
               
            }
            catch (Exception)
            {
                Debug.Log("登录失败");
                throw;
            }
          
        }

        public bool GetTokenValidLogin(string data, string method = "GET")
        {
            // On success this fires onTokenValidLoginComplete rather than onLoginComplete.
            // Failures go to onTokenLoginValidFailed as it was at the time of this call.
            return GetTokenValidS(data, method, loginData =>
            {
                isLogin = true;
                Login = loginData;
                if (onTokenValidLoginComplete != null) onTokenValidLoginComplete();
            }, onTokenLoginValidFailed);
        }

        public void FacebookLogin(Object data, params object[] args)
        {
            // Here third_access_token carries a full redirect URL rather than a token; only its
            // fragment is parsed.
            var dataModel = data as ThirdTokenRequestData;
            if (dataModel != null)
            {
                string urlFragment = GetUrlFragment(dataModel.third_access_token);
                // Only fragments starting with "#access_token=" proceed; anything else ends
                // without a request or callback.
                if (urlFragment.StartsWith("#access_token="))
                {
                     // For example, "#access_token=abc&expires_in=60" becomes
                     // "access_token=abc&expires_in=60", which is split into the pairs
                     // access_token=abc and expires_in=60.
                     urlFragment = urlFragment.Replace("#access_token=", "access_token=");
                      Dictionary<string, string> urlFragmentDic=new Dictionary<string, string>();
                    string[] split = urlFragment.Split('&');
                    foreach (var s in split)
                    {
                        string[] keyPair = s.Split('=');
                        string key = keyPair[0] ?? string.Empty;
                        if (key.Contains("?"))
                        {
                            key = key.Remove(0, key.LastIndexOf("?", StringComparison.Ordinal));
                        }
                        string value = keyPair[1] ?? string.Empty;
                        urlFragmentDic.Add(key, value);
                    }
                    string access_token = urlFragmentDic["access_token"];
                    FacebookLogin l = new FacebookLogin();
                    // The bare token replaces the URL inside dataModel before the request, so
                    // UCFacebookLogin receives both the token and a model that carries it.
                    dataModel.third_access_token = access_token;
                    l.UCFacebookLogin(access_token, dataModel, Login, loginData =>
                    {
                        isLogin = true;
                        Login = loginData;
                        if (onLoginComplete != null) onLoginComplete(args);
                    }, onLoginFailed);
                }
            }
        }
        /// <summary>
        /// Uri.Fragment includes the leading '#', or is empty when there is none; the Uri
        /// constructor throws on a relative or malformed string.
        /// </summary>
        private string GetUrlFragment(string url)
        {
          Uri  uri= new Uri(url);
            return uri.Fragment;
        }
        private Dictionary<string,string> GetUrlQuery(string url)
        {
            var uriDic = new Dictionary<string, string>();
            Uri uri = new Uri(url);
            string[] split = uri.Query.Split('&');
            // A query that is just "?" yields an empty dictionary.
            if(uri.Query=="?")
                return uriDic;
            for (int i = 0; i < split.Length; i++)
            {
                    string[] keyPair = split[i].Split('=');
                string key = keyPair[0] ?? string.Empty;
                if (key.Contains("?"))
                {
                    key = key.Remove(0, key.LastIndexOf("?", StringComparison.Ordinal) + 1);
                }
                string value = keyPair[1] ?? string.Empty;
                uriDic.Add(key, value);

            }
            return uriDic;
        }
        /// <summary>
        /// Expects third_access_token to be a redirect URL. Its "code" query value is sent with
        /// WeChatAppSecret; without a "code" key nothing happens.
        /// </summary>
        public void WeChatLogin(Object data, params object[] args)
        {
            var dataModel = data as ThirdTokenRequestData;
            if (dataModel != null)
            {
                Dictionary<string, string> urlDataDic = GetUrlQuery(dataModel.third_access_token);
                if (urlDataDic.ContainsKey("code"))
                {
                    string codes = urlDataDic["code"];
                    WeChatLogin l = new WeChatLogin();
                    
                    // The static secret is read at call time, so it must be assigned before the
                    // callback arrives.
                    string appSecret = WeChatAppSecret;
                    l.UCWeChatLogin(codes, appSecret, dataModel, Login, loginData =>
                    {
                        isLogin = true;
                        Login = loginData;
                        if (onLoginComplete != null) onLoginComplete(args);
                    }, onLoginFailed);
                }
            }
        }

        /// <summary>
        /// Public delegate fields that callers assign or combine. Each login path reads them either
        /// when its request is built or when its success callback runs.
        /// </summary>
        public UnityAction<object[]> onLoginComplete;//正常登陆，得到loginReturn
        public UnityAction<HTTPRequest, object[]> onLoginFailed;//正常登陆失败，得到HTTPRequest
        public UnityAction onLogoffComplete;

        public UnityAction<object[]> onTokenLoginComplete;
        public UnityAction<HTTPRequest, object[]> onTokenLoginFailed;

        public UnityAction onTokenValidLoginComplete;
        public UnityAction<HTTPRequest, object[]> onTokenLoginValidFailed;

        /** CLONE Login*/
        public void TokenLogin(string accessToken, string mackey, params object[] args0)
        {
            // With the default version this is "/v0.93/tokens/<accessToken>/actions/clone".
            var path = GetUCVersion() + "/tokens/" + accessToken + "/actions/clone";
            var request = new NetworkRequest(UCHost, path, OnTokenLoginComplete, HTTPMethods.Post);

            // A fresh nonce is generated per request. The body repeats the same nonce, method,
            // path and host that went into the mac.
            var nonce = MathMethods.GetNonce();

            // Method必须为大写
            string method = "POST";
            //mac的计算方式：
            var mac = MathMethods.Hmac(mackey, nonce, method, path, UCHost);
            // The keys mirror TokenData's fields: mac, nonce, http_method, request_uri and host.
            var data = "{\"mac\":\"" + mac + "\",\"nonce\":\"" + nonce + "\",\"http_method\":\"" + method + "\",\"request_uri\":\"" + path + "\",\"host\":\"" + UCHost + "\"}";

            request.data = data;

            request.scheme = "https://";

            request.onRequestFinishedError += onTokenLoginFailed;

            LoginTool.AddHeaders(request);

            // The current version and environment travel as connect arguments.
            // OnTokenLoginComplete reads them back at indexes 0 and 1, so Login records the
            // settings in force when the request was sent.
            request.Connect(new object[] { (int)_ucHostVersion, (int)_ucHostEnvironment });
        }

        /// <summary>
        /// Only a 200 response changes state. isLogin drops to false before onLogoffComplete fires,
        /// but the credential fields are cleared only after the handler returns.
        /// </summary>
        private void OnLogoff(HTTPRequest request = null, params object[] args)//logoff回调
        {
            if (request.Response != null && request.Response.StatusCode == 200)
            {
                this.isLogin = false;
                if (onLogoffComplete != null)
                    onLogoffComplete();

                Login.loginRequestData.login_name = null;
                Login.loginRequestData.password = null;
                
                Login.password = null;
                Login.user_id = null;
                Login.access_token = null;
                Login.refresh_token = null;
                Login.mac_key = null;
                Login.expires_at = null;
                Login.server_time = null;

            }
        }
        /// <summary>
        /// token login clone的callback
        /// </summary>
        /// <param name="request"></param>
        /// <param name="args"></param>
        private void OnTokenLoginComplete(HTTPRequest request, params object[] args)
        {
	    
            // Parses the response into the existing Login object rather than replacing it. If
            // parsing or the completion handler throws, onTokenLoginFailed is called with a null
            // request and the exception is rethrown.
            if (request.Response != null)
            {
                try
                {
                    LoginTool.ParseLoginInfo(JsonConvert.ToObject<LoginResponseData>(request.Response.DataAsText), Login);
                    Login.ucHostVersion = LoginTool.GetArg<int>(args, 0);
                    Login.ucHostEnvironment = LoginTool.GetArg<int>(args, 1);
                    isLogin = true;
                    if (onTokenLoginComplete != null)
                    {
                        onTokenLoginComplete( args);
                    }
                }
                catch (Exception)
                {
                    onTokenLoginFailed(null,args);
                    throw;
                }
	  
            }
        }

        /// <summary>
        /// 获取网址cookie
        /// </summary>
        /// <param name="sessionid"></param>
        private void GetLoginAccessToken(string sessionid, params object[] args)
        {
            // Sends nothing unless a bearer token was recorded and the session id is non-empty; in
            // that case no failure callback fires either.
            if (_hasBearerToken && !string.IsNullOrEmpty(sessionid))
            {
                var request = new NetworkRequest(UrlManager.GetUrl(UrlManager.UriType.UserCenterBrarerLoginHost),
                    UrlManager.GetUrl(UrlManager.UriType.UserCenterBearerTokenLoginUrl) + sessionid,
                    OnLoginAccessTokenCallBack, HTTPMethods.Get);
                // The header value wraps the token in double quotes, as in Bearer "<token>".
                request.Headers.Add("Authorization", String.Format("Bearer \"{0}\"", _bearerLogin.access_token));
                request.onRequestFinishedError += onLoginFailed;
                LoginTool.AddHeaders(request);
                // The caller's args are forwarded so OnLoginAccessTokenCallBack can pass them on
                // to onLoginComplete.
                request.Connect(args);
            }
        }
        /// <summary>
        /// 获取cookie回调
        /// 设置登录buff
        /// </summary>
        /// <param name="request"></param>
        /// <param name="args"></param>
        private void OnLoginAccessTokenCallBack(HTTPRequest request, params object[] args)
        {
            // Expects a TPLoginData body. Its token part is parsed into Login and also kept as
            // loginResponseData, and the nickname comes from its info part. A parse error
            // propagates and onLoginComplete does not fire.
            if (request.Response != null)
            {
                string data = request.Response.DataAsText;

                try
                {
                    var loginInfo = JsonConvert.ToObject<TPLoginData>(data);
                    LoginTool.ParseLoginInfo(loginInfo.token, Login);
                    Login.loginResponseData = loginInfo.token;
                    isLogin = true;

                    Login.nickName = loginInfo.info.nick_name;
                    if (onLoginComplete != null) onLoginComplete(args);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Edmodo跳转登录
        /// </summary>
        /// <param name="url"></param>
        /// <param name="args"></param>
        public bool EdmodoLogin(string url, params object[] args)
        {
            try
            {
                // Only URLs containing the fixed inject-token prefix are handled. The prefix is
                // removed, and the rest is Base64-decoded as UTF-8 JSON for OnLoginJsonLogin.
                // Returns true when handed on and false otherwise.
                if (url.Contains("https://auth.example/oauth/inject-token.html?type=edmodo&token="))
                {
                    url = url.Replace("https://auth.example/oauth/inject-token.html?type=edmodo&token=", string.Empty);
                    string edData = MathMethods.Base64Decode(Encoding.UTF8, url);
                    OnLoginJsonLogin(edData, args);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                // Writes the exception to the console, then rethrows it to the caller.
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// json格式Token数据登陆
        /// </summary>
        /// <param name="data"></param>
        /// <param name="args"></param>
        private void OnLoginJsonLogin(string data, params object[] args)
        {
            try
            {
                // The parsed object updates Login in place through ParseLoginInfo and is also kept
                // whole as loginResponseData.
                var login = (JsonConvert.ToObject<LoginResponseData>(data));
                LoginTool.ParseLoginInfo(login, Login);

                Login.loginResponseData = login;
                isLogin = true;

                if (onLoginComplete != null) onLoginComplete(args);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
        /// <summary>
        /// Private wrapper over the three-argument GetTokenValidS: on success it stores the data,
        /// sets isLogin and fires onLoginComplete with args.
        /// </summary>
        private void GetTokenValid(string data, params object[] args)
        {
            GetTokenValidS(data, loginData =>
            {
                isLogin = true;
                Login = loginData;
                if (onLoginComplete != null) onLoginComplete(args);
            }, onLoginFailed);
        }

        /// <summary>
        /// Returns false without sending anything when data is empty, holds no MAC id, or
        /// TokenDataCreate returns null; it returns true once TokenValidRequest takes the request.
        /// This overload never touches Login; the callback receives whatever TokenValidRequest
        /// produces.
        /// </summary>
        public bool GetTokenValidS(string data, string method = "GET", UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    // mac key
                    string reg = @"(?<=MAC id="").*?(?="",nonce)";
                    // The lazy pattern takes the text between 'MAC id="' and the first '",nonce'.
                    // For example, 'MAC id="abc",nonce="n",mac="m"' gives "abc".
                    MatchCollection mcId = Regex.Matches(data, reg);
                    string id = string.Empty;
                    if (mcId != null && mcId.Count > 0)
                    {
                        id = mcId[0].Value;
                    }
                    else
                    {
                        return false;
                    }
                    // Create Mac & Nonce
                    TokenData tokenData = LoginTool.TokenDataCreate(data, method);
                    if (tokenData == null)
                    {
                        return false;
                    }
                    string tokenDataString = JsonConvert.ToJson(tokenData);
                    // A fresh LoginData stamped with the current version and environment is used
                    // instead of the shared Login.
                    var loginData = new LoginData("", "");
                    // Login
                    loginData.ucHostVersion = (int)_ucHostVersion;
                    loginData.ucHostEnvironment = (int)_ucHostEnvironment;
                    TokenValidRequest.GetTokenValid(tokenDataString, id, loginData, callback, error);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                
                throw;
            }
            
        }


        /// <summary>
        /// Parses exactly as GetTokenValidS does and has the same false cases. The only difference
        /// is that it sends through TokenCloneRequest.
        /// </summary>
        public bool GetTokenCloneS(string data, string method = "GET", UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {

            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    // mac key
                    string reg = @"(?<=MAC id="").*?(?="",nonce)";
                    MatchCollection mcId = Regex.Matches(data, reg);
                    string id = string.Empty;
                    if (mcId != null && mcId.Count > 0)
                    {
                        id = mcId[0].Value;
                    }
                    else
                    {
                        return false;
                    }
                    // Create Mac & Nonce
                    TokenData tokenData = LoginTool.TokenDataCreate(data, method);
                    if (tokenData == null)
                    {
                        return false;
                    }
                    string tokenDataString = JsonConvert.ToJson(tokenData);
                    var loginData = new LoginData("", "");
                    // Login
                    loginData.ucHostVersion = (int)_ucHostVersion;
                    loginData.ucHostEnvironment = (int)_ucHostEnvironment;
                    TokenCloneRequest.GetTokenClone(tokenDataString, id, loginData, callback, error);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                
                throw;
            }
            
        }

        //h5 login
        /// <summary>
        /// 通过游戏中心帐号登陆
        /// </summary>
        /// <param name="username"> 用户名</param>
        /// <param name="password"> 密码</param>
        /// <param name="orgname"> 机构名</param>
        /// <param name="callBack"> 成功回调</param>
        /// <param name="error"> 失败回调</param>
        public void CLoginS(string username = null, string password = null, string orgname = "ND", UnityAction<LoginData> callBack = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            var logindata = new LoginData(username, password) { username = username };

            logindata.loginRequestData = new LoginRequestData();


            // Splits at the last '@'. "user1@org1" clears orgname, because both parts are
            // non-empty and "org1" has no '.'. A part after the '@' that contains a '.', as in a
            // mail domain, keeps orgname, as does an empty part on either side.
            if (username.Contains("@"))
            {
                var index = username.LastIndexOf('@');
                var namePart = username.Remove(index);
                var orgPart = username.Remove(0, index + 1);
                if (!string.IsNullOrEmpty(namePart) && !string.IsNullOrEmpty(orgPart) && !orgPart.Contains("."))
                {
                    orgname = string.Empty;
                }

            }
            // login_name is always the full username, including any '@' part.
            logindata.loginRequestData.login_name = username;
            // Only the LoginTool.EncryptPassword output goes into the request data.
            logindata.loginRequestData.password = LoginTool.EncryptPassword(password);
            logindata.loginRequestData.org_name = orgname;
            logindata.ucHostVersion = (int)_ucHostVersion;
            logindata.ucHostEnvironment = (int)_ucHostEnvironment;
            // The request connects immediately; results arrive only through callBack or error.
            LoginRequest.CLoginS(logindata, callBack, error).Connect();
        }

        /// <summary>
        /// 获取登陆校验
        /// </summary>
        /// <param name="data"></param>
        /// <param name="callback"></param>
        /// <param name="error"></param>
        public void GetTokenValidS(string data, UnityAction<LoginData> callback = null, UnityAction<HTTPRequest, object[]> error = null)
        {
            if (!string.IsNullOrEmpty(data))
            {

                string host = data.Remove(0, data.IndexOf("//", StringComparison.Ordinal) + 2);
                string domain = host.Remove(host.IndexOf("/", StringComparison.Ordinal), host.Length - host.IndexOf("/", StringComparison.Ordinal));
                string requestUri = "/";
                // Everything after a fixed 29-character prefix must be Base64. The decoded bytes
                // are read with the platform's default encoding.
                byte[] bytes = Convert.FromBase64String(data.Remove(0, 29));
                string buf = Encoding.Default.GetString(bytes);
                string reg = @"(?<=MAC id="").*?(?="",nonce)";
                // The id, mac and nonce are pulled out by regex. The nonce pattern requires ",mac"
                // to follow it, and a missing match makes the [0] index throw.
                string id = Regex.Matches(buf, reg)[0].Value;
                string macReg = @"(?<=mac="").*?(?="")";
                string mac = Regex.Matches(buf, macReg)[0].Value;
                string nonceReg = @"(?<=nonce="").*?(?="",mac)";
                string nonce = Regex.Matches(buf, nonceReg)[0].Value;
                // The method is always GET and request_uri is always "/", whatever path the URL
                // had.
                string httpMethod = "GET";
                var dataString = "{\"mac\":\"" + mac + "\",\"nonce\":\"" + nonce + "\",\"http_method\":\"" + httpMethod + "\",\"request_uri\":\"" + requestUri + "\",\"host\":\"" + domain + "\"}";
                var loginData = new LoginData("", "");
                loginData.ucHostVersion = (int)_ucHostVersion;
                loginData.ucHostEnvironment = (int)_ucHostEnvironment;
                TokenValidRequest.GetTokenValid(dataString, id, loginData, callback, error);
            }
        }

        /// <summary>
        /// Login Sheader Calculation
        /// </summary>
        /// <param name="loginData">loginc ontent</param>
        /// <param name="method">http methods</param>
        /// <param name="url">request url</param>
        /// <param name="host">request host</param>
        /// <returns></returns>
        public string GetLoginSHeader(LoginData loginData, HTTPMethods method, string url, string host)
        {
            // For HTTPMethods.Post the method string is "POST". A fresh nonce makes each call's
            // header differ, and a null loginData returns an empty string.
            if (loginData != null)
            {
                string nonce = MathMethods.GetNonce();
                string methodStr = method.ToString().ToUpper();
                string mac = MathMethods.Hmac(loginData.mac_key, nonce, methodStr, url, host);
                return MathMethods.Authorization(loginData.access_token, nonce, mac);
            }
            return string.Empty;
        }
    
    }
}
