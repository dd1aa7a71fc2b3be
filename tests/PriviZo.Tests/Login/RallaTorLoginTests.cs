using System;
using System.IO;
using System.Linq;
using Autofac;
using BestHTTP;
using CEF;
using ND;
using PriviZo.Network.Login;
using PriviZo.Tests.Network;
using RallaTor;
using RallaTor.Scripts.Core.Coder;
using RallaTor.Scripts.Model;
using RallaTor.Scripts.View;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace PriviZo.Tests.Login
{
    // The login plug-in as the program uses it: RallaTor from the container, its panel from the view file, the
    // panel's handlers called as its buttons call them, the account server the stand-in.
    public class RallaTorLoginTests : IDisposable
    {
        // The plug-in keeps its storage root from the first RallaTor of the process, so all tests share one.
        private static readonly string s_Data = Path.Combine(Path.GetTempPath(), "rallator-" + Guid.NewGuid().ToString("N"));

        private readonly SignInFixture m_Fixture;
        private readonly ND.RallaTor m_RallaTor;
        private UserInfo m_Success;
        private string m_Failure;

        public RallaTorLoginTests()
        {
            m_Fixture = new SignInFixture();
            m_Fixture.Server.Accounts["alice"] = new[] { "s3cret", "u-1001" };
            m_Fixture.Server.Accounts["carol"] = new[] { "pa55", "u-1003" };
            Application.persistentDataPath = s_Data;
            new GameObject("EventSystem").AddComponent<EventSystem>();
            m_RallaTor = DependencyInjection.Container.Resolve<ND.RallaTor>();
            m_RallaTor.ClearLagoutData();
        }

        public void Dispose()
        {
            var login = DependencyInjection.Container.Resolve<ILogin>();
            login.OnLoginSuccessEvent.RemoveAllListeners();
            login.OnLoginFailedEvent.RemoveAllListeners();
            m_Fixture.Dispose();
        }

        private LoginView ShowPanel()
        {
            m_Success = null;
            m_Failure = null;
            GameObject panel = m_RallaTor.Login(info => m_Success = info, code => m_Failure = code);
            Assert.NotNull(panel);
            return panel.GetComponent<LoginView>();
        }

        private void Click(LoginView view, string user, string password, bool remember)
        {
            view.UserNameInput.text = user;
            view.PasswordInput.text = password;
            view.RememberPasswordToggle.isOn = remember;
            view.BtnLogin.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => m_Success != null || m_Failure != null, 20));
        }

        private string LoginDat
        {
            get { return Path.Combine(s_Data, "Login", "Login.dat"); }
        }

        [Fact]
        public void Logging_in_on_the_panel_remembers_the_user_and_the_next_panel_logs_in_with_the_refresh_token()
        {
            LoginView view = ShowPanel();
            Click(view, "alice", "s3cret", true);
            Assert.Null(m_Failure);
            Assert.Equal("u-1001", m_Success.LoginData.user_id);
            Assert.Equal("alice", m_Success.UserName);
            Assert.Equal("/v0.93/tokens", m_Fixture.Server.Received.Last().Path);

            string saved = File.ReadAllText(LoginDat);
            Assert.Contains("\"userName\":\"alice\"", saved);
            Assert.DoesNotContain("s3cret", saved);
            Assert.Contains(m_Success.LoginData.refresh_token, saved);
            string encrypted = System.Text.RegularExpressions.Regex.Match(saved, "\"encryptPassword\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("s3cret", DependencyInjection.Container.Resolve<ICoder>().Decode(encrypted));

            string refresh = m_Success.LoginData.refresh_token;
            EngineLoop.Frame();
            LoginView again = ShowPanel();
            Assert.Equal("alice", again.UserNameInput.text);
            Assert.Equal("s3cret", again.PasswordInput.text);
            Assert.True(again.RememberPasswordToggle.isOn);
            again.BtnLogin.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => m_Success != null || m_Failure != null, 20));
            Assert.Equal("/v0.93/tokens/" + refresh + "/actions/refresh?persist=0", m_Fixture.Server.Received.Last().Path);
            Assert.Equal("u-1001", m_Success.LoginData.user_id);
        }

        [Fact]
        public void A_user_who_does_not_ask_to_be_remembered_is_kept_without_password()
        {
            Click(ShowPanel(), "carol", "pa55", false);
            Assert.Equal("u-1003", m_Success.LoginData.user_id);
            string saved = File.ReadAllText(LoginDat);
            Assert.Contains("\"userName\":\"carol\"", saved);
            Assert.Contains("\"encryptPassword\":\"\"", saved);
            Assert.Contains("\"isRemeberPassword\":false", saved);
        }

        [Fact]
        public void A_wrong_password_shows_the_servers_error_and_nothing_is_remembered()
        {
            LoginView view = ShowPanel();
            Click(view, "alice", "guess", true);
            Assert.Null(m_Success);
            Assert.Equal("UC/PASSWORD_NOT_CORRECT", m_Failure);
            EngineLoop.Frame();
            Assert.Equal(LoginConst.PASSWORD_NOT_CORRECT, view.ErrorTipText.text);
            Assert.True(view.ErrorTipPanel_InputError.activeSelf);
            Assert.False(File.Exists(LoginDat));
        }

        [Fact]
        public void An_empty_password_is_not_sent()
        {
            LoginView view = ShowPanel();
            int sent = m_Fixture.Server.Received.Count;
            view.UserNameInput.text = "alice";
            view.PasswordInput.text = "";
            view.BtnLogin.onClick.Invoke();
            EngineLoop.Frames(3);
            Assert.Equal(LoginConst.TipNotNullStr, view.ErrorTipText.text);
            Assert.Equal(sent, m_Fixture.Server.Received.Count);
        }

        [Fact]
        public void The_third_party_button_opens_the_platforms_page_and_its_redirect_logs_in()
        {
            LoginView view = ShowPanel();
            var web = view.TPPanel.GetComponent<NdWebUIComponent>();
            string opened = null;
            web.OnUrlResponse.AddListener(r => { if (r.action == ResponseAct.FinishLoad) opened = r.data.ToString(); });
            view.TpBtnPanel.GetComponentInChildren<CustomButton>().onClick.Invoke();
            Assert.True(view.TPPanelBG.activeSelf);
            Assert.True(EngineLoop.RunUntil(() => opened != null, 5));
            Assert.Contains("client_id=fb-app&redirect_uri=https://login.example/callback&state=rallator", opened);

            // The browser reaches the redirect with the platform's token in the fragment.
            web.OnUrlResponse.Invoke(new UrlResponse { action = ResponseAct.FinishLoad, result = true,
                data = "{\"messageName\":\"urlChanged\",\"eventData\":\"https://login.example/callback#access_token=FB77&expires_in=60\"}" });
            Assert.True(EngineLoop.RunUntil(() => m_Success != null || m_Failure != null, 20));
            Assert.True(m_Success.IsThridParty);
            Assert.Equal("facebook:fb-" + SignInServer.SignInServer.Md5("FB77").Substring(0, 8), m_Success.LoginData.user_id);
            Assert.Equal("/v0.93/third_tokens", m_Fixture.Server.Received.Last().Path);
        }

        [Fact]
        public void The_register_panel_sends_the_SMS_and_registers_the_mobile_only_with_its_code()
        {
            const string mobile = "13800000001";
            GameObject panel = ND.RallaTor.ShowRegisterPanel(new RallaTor.Scripts.Data.OrganizationConfig("ND"));
            var view = panel.GetComponentInChildren<SmsRegisterView>();
            view.InputFieldMobileNum.text = mobile;
            view.DropdownCountryCode.value = 1;
            view.BtnSendSms.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => m_Fixture.Server.SmsCodes.ContainsKey(mobile), 20));
            Assert.Equal("/v0.93/smses", m_Fixture.Server.Received.Last().Path);
            Assert.Contains("\"country_code\":\"1\"", m_Fixture.Server.Received.Last().Body);

            int sent = m_Fixture.Server.Received.Count;
            view.InputFieldSmsCode.text = "000000";
            view.InputPassword.text = "n3w-pass";
            view.InputConfirmPassword.text = "n3w-pass";
            view.BtnRegister.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => m_Fixture.Server.Received.Count > sent, 20));
            EngineLoop.Frames(2);
            Assert.Equal("/v0.93/users?auto_login=False", m_Fixture.Server.Received.Last().Path);
            Assert.False(m_Fixture.Server.Accounts.ContainsKey(mobile));
            Assert.True(panel != null);

            view.InputFieldSmsCode.text = m_Fixture.Server.SmsCodes[mobile];
            view.BtnRegister.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => panel == null, 20));
            Assert.True(m_Fixture.Server.Accounts.ContainsKey(mobile));

            // The new account signs in on the login panel.
            Click(ShowPanel(), mobile, "n3w-pass", false);
            Assert.Equal("u-" + mobile, m_Success.LoginData.user_id);
        }

        [Fact]
        public void The_register_panel_tells_its_caller_of_each_send_and_registration_and_why_one_failed()
        {
            const string mobile = "13800000003";
            string sendFailed = null, registerFailed = null;
            bool sent = false, registered = false;
            GameObject panel = ND.RallaTor.ShowRegisterPanel(new RallaTor.Scripts.Data.OrganizationConfig("ND"),
                () => sent = true, message => sendFailed = message, () => registered = true, message => registerFailed = message);
            var view = panel.GetComponentInChildren<SmsRegisterView>();
            view.BtnSendSms.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => sendFailed != null, 20));
            Assert.Equal(LoginConst.REQUIRE_ARGUMENT, sendFailed);

            view.InputFieldMobileNum.text = mobile;
            view.BtnSendSms.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => sent, 20));

            view.InputFieldSmsCode.text = "000000";
            view.InputPassword.text = view.InputConfirmPassword.text = "n3w-pass";
            view.BtnRegister.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => registerFailed != null, 20));
            Assert.Equal("UC/SMS_CODE_INVALID", registerFailed);

            view.InputFieldSmsCode.text = m_Fixture.Server.SmsCodes[mobile];
            view.BtnRegister.onClick.Invoke();
            Assert.True(EngineLoop.RunUntil(() => registered, 20));
        }

        [Fact]
        public void A_registration_that_reaches_no_server_is_handled_without_an_exception()
        {
            GameObject panel = ND.RallaTor.ShowRegisterPanel(new RallaTor.Scripts.Data.OrganizationConfig("ND"));
            var view = panel.GetComponentInChildren<SmsRegisterView>();
            view.InputFieldMobileNum.text = "13800000002";
            view.InputFieldSmsCode.text = "123456";
            view.InputPassword.text = view.InputConfirmPassword.text = "n3w-pass";
            var logs = new System.Collections.Generic.List<LogType>();
            Application.LogCallback log = (text, stack, type) => logs.Add(type);
            Application.logMessageReceived += log;
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:1/");
            view.BtnRegister.onClick.Invoke();
            bool failed = EngineLoop.RunUntil(() => logs.Contains(LogType.Error), 20);
            EngineLoop.Frames(2);
            Application.logMessageReceived -= log;
            Assert.True(failed);
            Assert.DoesNotContain(LogType.Exception, logs);
            Assert.True(panel != null);
        }

        [Fact]
        public void Token_login_checks_the_signed_header_with_the_server()
        {
            bool loggedIn = false;
            UnityEngine.Events.UnityAction<object[]> done = args => loggedIn = true;
            LoginModule.Instance.onLoginComplete += done;
            LoginModule.Instance.CLogin("alice", "s3cret");
            Assert.True(EngineLoop.RunUntil(() => loggedIn, 20));
            LoginModule.Instance.onLoginComplete -= done;
            string host = "web.learnhub.example";
            string header = "Authorization:" + LoginModule.Instance.GetLoginHeader(HTTPMethods.Get, "/", host) + ",request_uri=\"/\",host=\"" + host + "\"";

            UserInfo user = null;
            string failure = null;
            m_RallaTor.TokenLogin(header, info => user = info, code => failure = code);
            Assert.True(EngineLoop.RunUntil(() => user != null || failure != null, 20));
            Assert.Equal("u-1001", user.LoginData.user_id);
            Assert.EndsWith("/actions/valid", m_Fixture.Server.Received.Last().Path);

            m_RallaTor.TokenLogin("not a signed header", info => user = null, code => failure = code);
            Assert.Equal("Token格式非法，请确认", failure);
        }
    }
}
