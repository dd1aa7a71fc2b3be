/*
 * Performs token-based login through the shared LoginModule singleton and turns its outcomes into
 * UnityEvents. The constructor initializes the module and subscribes to its token-validation
 * completion and failure events, so TokenLogin's result arrives later through those handlers.
 * TokenClone passes its own success and failure callbacks instead. On success a UserInfo is built
 * from the module's current user name and login data, marked as neither visitor nor third party.
 */
using System;
using Autofac;
using BestHTTP;
using ND;
using PriviZo.Network;
using PriviZo.Network.Login;
using static PriviZo.Network.UrlManager;
using UnityEngine.Events;

namespace RallaTor.Scripts.Model
{
    [Register(Singleton = true)]
    public class TokenTokenLogin : ITokenLogin
    {
        public LoginSuccessEvent OnLoginSuccessEvent { get; set; } = new LoginSuccessEvent();
		public LoginFailedEvent OnLoginFailedEvent { get; set; } = new LoginFailedEvent();

        public TokenTokenLogin()
        {
            LoginModule.Instance.Init("", "");

            PriviZo.Network.Login.LoginModule.Instance.onTokenValidLoginComplete += LoginSuccess;
            PriviZo.Network.Login.LoginModule.Instance.onTokenLoginValidFailed += LoginFailed;
        }

        public void TokenLogin(string token)
        {
			if (string.IsNullOrEmpty(token))
			{
				throw new ArgumentNullException("token");
			}

			// A false return means the token was rejected before any result could arrive. A true
			// return leaves the outcome to the subscribed handlers.
			bool isNewForm = PriviZo.Network.Login.LoginModule.Instance.GetTokenValidLogin(token, "GET");

			if(!isNewForm)
			{
				OnLoginFailedEvent?.Invoke("Token格式非法，请确认");
				return;
			}
        }

        public void TokenClone(string token, string method)
        {
			if (string.IsNullOrEmpty(token))
			{
				throw new ArgumentNullException("token");
			}

			// The lambda ignores its LoginData argument because LoginSuccess reads the user name
			// and login data back from the module.
			bool isNewForm = PriviZo.Network.Login.LoginModule.Instance.GetTokenClone(token,method, (LoginData a) => { LoginSuccess(); }, LoginFailed);

			if (!isNewForm)
			{
				OnLoginFailedEvent?.Invoke("Token格式非法，请确认");
				return;
			}
		}

        public string GetUcHost()
        {
            return LoginModule.Instance.GetUCHost();
        }

        public void SetUCHost(LoginModule.UCHostVersion hostVer, LoginModule.UCHostEnvironment env)
        {
            var curHostVer = hostVer;
            var curEnv = env;
            LoginModule.Instance.SetUCHost(curHostVer, curEnv);
        }

		private void LoginSuccess()
		{
			var loginData = LoginModule.Instance.GetLoginData();
			var userInfo = new UserInfo
			{
				UserName = LoginModule.Instance.GetUserName(),
				LoginData = loginData,
				IsVisitor = false,
				IsThridParty = false
			};

			OnLoginSuccessEvent?.Invoke(userInfo);

		}

		private void LoginFailed(HTTPRequest request, object[] args)
		{
			// With no response, a fixed token-content message is raised; otherwise the response's
			// status message is raised.
			if (request.Response == null)
			{
				OnLoginFailedEvent?.Invoke("Token内容可能出现了错误，请确认");
			}
			else OnLoginFailedEvent?.Invoke(request.Response.Message);
		}
    }
}
