/*
 * Handles account-and-password login against two back ends, chosen per organization: the isVOrg
 * flag routes to VLoginModule, otherwise to LoginModule. Results from both paths are raised
 * through LoginSuccessEvent with a UserInfo or LoginFailedEvent with a message string. A visitor
 * account can be stored with SetVisitorAccount and later used by VisitorLogin, which marks the
 * instance as a visitor login. LoginModule outcomes arrive through the handlers subscribed in the
 * constructor, while VLoginModule calls take per-call callbacks.
 */
using System;
using Autofac;
using ND;
using RallaTor.Scripts.Data;
using RallaTor.Json;
using PriviZo.Network;
using PriviZo.Network.Login;
using UnityEngine;
using static PriviZo.Network.UrlManager;
using UnityEngine.Events;

namespace RallaTor.Scripts.Model
{
    using BestHTTP;
    using Settings;

    /// <summary>
    /// 登陆成功
    /// </summary>
    public class LoginSuccessEvent : UnityEvent<UserInfo>
    {

    }
	
	/// <summary>
	/// 登录失败
	/// </summary>
	public class LoginFailedEvent : UnityEvent<string>
	{
		
	}

    [Register(Singleton = true)]
    public class UcThirdPartyLogin : ILogin
    {
        public LoginSuccessEvent OnLoginSuccessEvent { get; set; } = new LoginSuccessEvent();
		public LoginFailedEvent OnLoginFailedEvent { get; set; } = new LoginFailedEvent();
		

		public UcThirdPartyLogin()
		{
			LoginModule.Instance.Init("", "");
			// Login, RefreshLogin and non-V visitor logins pass no callbacks, so their outcomes
			// can reach listeners only through these two subscriptions.
			LoginModule.Instance.onLoginComplete += LoginSuccess;
			LoginModule.Instance.onLoginFailed += LoginFailed;
            
        }

		public void Login(string userName, string password, OrganizationConfig org)
        {
            // org is dereferenced here on both paths, so it must be non-null.
            if (org.isVOrg)
            {
                VLogin(userName, password, org);
            }
            else
            {
                Login(userName, password, org.org_name);
            }
        }

		private void Login(string userName, string password, string orgname)
		{
			if (string.IsNullOrEmpty(userName))
			{
				throw new ArgumentNullException("userName");
			}
			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentNullException("password");
			}

			// Only the organization name is passed on this path; org_id is used only by the
			// VLoginModule calls.
			LoginModule.Instance.CLogin(userName, password, orgname);
		}

        private void VLogin(string userName, string password, OrganizationConfig org)
        {
            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentNullException("userName");
            }
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password");
            }
            if (org == null)
            {
                throw new ArgumentNullException("org");
            }

            // Success goes through VLoginSuccess with isVisitor false. Failure shares LoginFailed
            // with the LoginModule path.
            VLoginModule.Instance.VLogin(userName, password, org.org_id, org.org_name, (LoginResponseData data) =>
            {
                VLoginSuccess(data, false);
            }, LoginFailed);
        }

        public bool IsVisitorLogin { get { return _isVisitorLogin; } }
        private string _visitorUsername;
        private string _visitorPassword;
        private OrganizationConfig _visitorOrganization;
        private bool _isVisitorLogin = false;
        internal bool HasVisitorAccount = false;

        public void SetVisitorAccount(string username, string password, OrganizationConfig org)
        {
            // HasVisitorAccount only records whether both credentials are non-empty. The values
            // and org are stored either way, and org is not checked.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                HasVisitorAccount = false;
            }
            else
            {
                HasVisitorAccount = true;
            }

            _visitorUsername = username;
            _visitorPassword = password;
            _visitorOrganization = org;
        }
        
        public void VisitorLogin()
        {
            // The flag is set before the request and is not reset anywhere in this class, so
            // IsVisitorLogin stays true after a visitor attempt whatever its outcome.
            _isVisitorLogin = true;
            // SetVisitorAccount must have been called with a non-null org before this runs.
            if (_visitorOrganization.isVOrg)
            {
                VLoginModule.Instance.VLogin(_visitorUsername, _visitorPassword, _visitorOrganization.org_id, _visitorOrganization.org_name, (LoginResponseData data) =>
                {
                    VLoginSuccess(data, true);
                }, LoginFailed);
            }
            else
            {
                LoginModule.Instance.CLogin(_visitorUsername, _visitorPassword, _visitorOrganization.org_name, true);
            }
        }

		public void RefreshLogin(string username, string refreshToken)
		{
			LoginModule.Instance.RefreshTokenLogin(username, refreshToken);
		}

		public void Logout()
		{
			LoginModule.Instance.CLogoff();
		}

    	public string ThirdPartyUrl(LoginModule.ThirdPlatformType type)
    	{
    		return LoginModule.Instance.GetThirdPlatformLoginURL(type);
    	}




    	/// <summary>
    	/// A null request is only logged and no failure event is raised. A response with an empty
    	/// body raises the failure with the HTTP status message.
    	/// </summary>
    	private void LoginFailed(HTTPRequest request, object[] args)
    	{
            if (request == null)
            {
                Debug.LogError("request is null");
                return;
            }
            if (request.Response == null)
            {
                Debug.LogError("request.Response is null");
				OnLoginFailedEvent?.Invoke("网络异常");
                return;
            }

            string msg = request.Response.Message;
            // A non-empty body that parses as JSON with a code key replaces the status message
            // with that code. For example, a body of {"code":"AUTH_ERR"} raises "AUTH_ERR". Parse
            // errors are logged and the status message is kept.
            if (!string.IsNullOrEmpty(request.Response.DataAsText))
            {
                Debug.LogError(request.Response.DataAsText);
                try
                {
                    var jsonObject = JsonMapper.ToObject(request.Response.DataAsText);
                    if (jsonObject.Contains("code"))
                    {
                        var codeObj = jsonObject["code"];
                        if (codeObj != null)
                        {
                            msg = codeObj.ToString();
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            OnLoginFailedEvent?.Invoke(msg);
        }
		private void TPLoginFailed(HTTPRequest request, object[] args)
		{
			if (request.Response == null)
			{
				OnLoginFailedEvent?.Invoke("Token内容可能出现了错误，请确认");	
			}
			else OnLoginFailedEvent?.Invoke(request.Response.Message);
		}

		private void TpLoginSuccess()
		{

			var loginData = LoginModule.Instance.GetLoginData();
			var userInfo = new UserInfo
			{
				UserName = LoginModule.Instance.GetUserName(),
				LoginData = loginData,
				IsThridParty = true,
			};

			OnLoginSuccessEvent?.Invoke(userInfo);

		}

        /// <summary>
        /// args are optional flags: args[0] marks a visitor login and args[1] a third-party login.
        /// Missing or non-bool entries leave the flag false; for example, a single true argument
        /// yields IsVisitor true and IsThridParty false.
        /// </summary>
        private void LoginSuccess(params object[] args)
        {
            var isVisitor = false;
            var isThirdParty = false;
            if (args != null && args.Length >= 1)
            {
                if (args[0] is bool)
                {
                    isVisitor = (bool) args[0];
                }
            }

            if (args != null && args.Length >= 2)
            {
                if (args[1] is bool)
                {
                    isThirdParty = (bool)args[1];
                }
            }

            var loginData = LoginModule.Instance.GetLoginData();
            var userInfo = new UserInfo
            {
                UserName = LoginModule.Instance.GetUserName(),
                LoginData = loginData,
                IsThridParty = isThirdParty,
                IsVisitor = isVisitor
            };
            
            OnLoginSuccessEvent?.Invoke(userInfo);
        }

        private void VLoginSuccess(LoginResponseData data, bool isVisitor)
        {
            var loginData = VLoginModule.Instance.GetVUserData();
            // The user name and login data are read from LoginModule, not from the response passed
            // in.
            var userInfo = new UserInfo
            {
                UserName = LoginModule.Instance.GetUserName(),
                LoginData = LoginModule.Instance.GetLoginData(),
                IsThridParty = false,
                IsVisitor = isVisitor
            };

            OnLoginSuccessEvent?.Invoke(userInfo);
        }
    }
}
