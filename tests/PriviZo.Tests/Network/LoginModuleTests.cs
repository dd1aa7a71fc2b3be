using System;
using System.IO;
using System.Linq;
using BestHTTP;
using PriviZo.Network;
using PriviZo.Network.ContentManager;
using PriviZo.Network.Login;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace PriviZo.Tests.Network
{
    public class LoginModuleTests : IDisposable
    {
        private readonly SignInFixture m_Fixture = new SignInFixture();
        private readonly LoginModule m_Login = LoginModule.Instance;

        public LoginModuleTests()
        {
            m_Fixture.Server.Accounts["alice"] = new[] { "s3cret", "u-1001" };
            m_Fixture.Server.Accounts["bob@nd"] = new[] { "hunter2", "u-1002" };
            m_Login.CLogoff();
            Listen();
        }

        // The module is one per process and the login plug-in listens to it too, so a test adds its handlers
        // beside the others and takes them away again.
        private UnityAction<object[]> m_Complete;
        private UnityAction<HTTPRequest, object[]> m_Failed;
        private UnityAction m_ValidComplete;
        private UnityAction<HTTPRequest, object[]> m_ValidFailed;
        private bool m_Done;
        private HTTPRequest m_FailedRequest;

        public void Dispose()
        {
            m_Login.onLoginComplete -= m_Complete;
            m_Login.onLoginFailed -= m_Failed;
            m_Login.onTokenValidLoginComplete -= m_ValidComplete;
            m_Login.onTokenLoginValidFailed -= m_ValidFailed;
            m_Fixture.Dispose();
        }

        private void Listen()
        {
            m_Complete = args => m_Done = true;
            m_Failed = (req, args) => { m_FailedRequest = req; m_Done = true; };
            m_ValidComplete = () => m_Done = true;
            m_ValidFailed = (req, args) => { m_FailedRequest = req; m_Done = true; };
            m_Login.onLoginComplete += m_Complete;
            m_Login.onLoginFailed += m_Failed;
            m_Login.onTokenValidLoginComplete += m_ValidComplete;
            m_Login.onTokenLoginValidFailed += m_ValidFailed;
        }

        private HTTPRequest Run(Action start)
        {
            m_Done = false;
            m_FailedRequest = null;
            start();
            Assert.True(EngineLoop.RunUntil(() => m_Done, 20));
            return m_FailedRequest;
        }

        private void LogIn(string user, string password)
        {
            Assert.Null(Run(() => m_Login.CLogin(user, password)));
        }

        [Fact]
        public void CLogin_takes_the_token_the_server_issued_for_the_account()
        {
            LogIn("alice", "s3cret");
            Assert.True(m_Login.isLogin);
            Assert.Equal("u-1001", m_Login.GetUserId());
            var sent = m_Fixture.Server.Received.Last();
            Assert.Equal("/v0.93/tokens", sent.Path);
            Assert.Contains("\"password\":\"" + SignInServer.SignInServer.Md5("s3cret") + "\"", sent.Body);
            Assert.DoesNotContain("s3cret", sent.Body);

            string firstToken = m_Login.GetAccessToken();
            LogIn("bob@nd", "hunter2");
            Assert.Equal("u-1002", m_Login.GetUserId());
            Assert.NotEqual(firstToken, m_Login.GetAccessToken());
            // A login name of the form name@org carries its organisation, so none is sent beside it.
            Assert.Contains("\"org_name\":\"\"", m_Fixture.Server.Received.Last().Body);
        }

        [Fact]
        public void A_wrong_password_reaches_the_failure_handler_with_the_servers_error()
        {
            HTTPRequest failed = Run(() => m_Login.CLogin("alice", "guess"));
            Assert.False(m_Login.isLogin);
            Assert.Equal(400, failed.Response.StatusCode);
            Assert.Contains("UC/PASSWORD_NOT_CORRECT", failed.Response.DataAsText);
        }

        [Fact]
        public void Virtual_organisation_login_posts_to_the_organisations_tokens_and_keeps_the_token()
        {
            VLoginModule.Instance.VUCEnvironment = UrlManager.VUCHostType.V_PROD;
            LoginResponseData data = null;
            HTTPRequest failed = null;
            VLoginModule.Instance.VLogin("bob@nd", "hunter2", "org-7", "", d => data = d, (req, args) => failed = req);
            Assert.True(EngineLoop.RunUntil(() => data != null || failed != null, 20));
            Assert.Equal("u-1002", data.user_id);
            Assert.Equal(data.access_token, m_Login.GetAccessToken());
            Assert.Equal("/v0.1/virtual_organizations/org-7/tokens", m_Fixture.Server.Received.Last().Path);

            data = null;
            VLoginModule.Instance.VLogin("bob@nd", "wrong", "org-7", "", d => data = d, (req, args) => failed = req);
            Assert.True(EngineLoop.RunUntil(() => data != null || failed != null, 20));
            Assert.Null(data);
            Assert.Contains("UC/PASSWORD_NOT_CORRECT", failed.Response.DataAsText);
        }

        [Fact]
        public void Facebook_login_asks_the_graph_for_the_user_and_trades_it_for_a_token()
        {
            var request = new ThirdTokenRequestData { app_id = "fb-app", org_name = "ND",
                third_access_token = "https://login.example/callback#access_token=FBTOKEN42&expires_in=3600" };
            Assert.Null(Run(() => m_Login.FacebookLogin(request)));
            var sent = m_Fixture.Server.Received.Last();
            Assert.Equal("/v0.93/third_tokens", sent.Path);
            string openId = "fb-" + SignInServer.SignInServer.Md5("FBTOKEN42").Substring(0, 8);
            Assert.Contains("\"open_id\":\"" + openId + "\"", sent.Body);
            Assert.Contains("\"source_plat\":\"facebook\"", sent.Body);
            Assert.Equal("facebook:" + openId, m_Login.GetUserId());
            Assert.Equal("Token Holder", m_Login.GetLoginData().nickName);
        }

        [Fact]
        public void The_refresh_token_gets_a_new_token_and_an_unknown_one_fails()
        {
            LogIn("alice", "s3cret");
            string access = m_Login.GetAccessToken();
            Assert.Null(Run(() => m_Login.RefreshTokenLogin("alice", m_Login.GetRefreshToken())));
            Assert.Equal("u-1001", m_Login.GetUserId());
            Assert.Equal("alice", m_Login.GetUserName());
            Assert.NotEqual(access, m_Login.GetAccessToken());

            HTTPRequest failed = Run(() => m_Login.RefreshTokenLogin("alice", "NOT-A-TOKEN"));
            Assert.Contains("UC/AUTH_TOKEN_EXPIRED", failed.Response.DataAsText);
        }

        // The signed header as the web page item hands it over (ItemCef of EvvoTix/).
        private string SignedHeader(string host)
        {
            return "Authorization:" + m_Login.GetLoginHeader(HTTPMethods.Get, "/", host) + ",request_uri=\"/\",host=\"" + host + "\"";
        }

        [Fact]
        public void A_signed_header_is_valid_and_clones_into_a_new_token_of_the_same_user()
        {
            LogIn("alice", "s3cret");
            string access = m_Login.GetAccessToken();
            string header = SignedHeader("web.learnhub.example");

            Assert.Null(Run(() => Assert.True(m_Login.GetTokenValidLogin(header))));
            Assert.Equal(access, m_Login.GetAccessToken());
            Assert.Contains("/tokens/" + access + "/actions/valid", m_Fixture.Server.Received.Last().Path);

            LoginData cloned = null;
            Assert.True(m_Login.GetTokenClone(SignedHeader("web.learnhub.example"), "GET", data => cloned = data));
            Assert.True(EngineLoop.RunUntil(() => cloned != null, 20));
            Assert.Equal("u-1001", cloned.user_id);
            Assert.NotEqual(access, cloned.access_token);
        }

        [Fact]
        public void A_tampered_signature_is_refused_and_a_header_without_an_id_is_not_sent()
        {
            LogIn("alice", "s3cret");
            string header = SignedHeader("web.learnhub.example").Replace("host=\"web.", "host=\"evil.");
            HTTPRequest failed = Run(() => Assert.True(m_Login.GetTokenValidLogin(header)));
            Assert.Contains("UC/MAC_SIGN_INVALID", failed.Response.DataAsText);

            int sent = m_Fixture.Server.Received.Count;
            Assert.False(m_Login.GetTokenValidLogin("Authorization:nonce=\"1\",mac=\"2\""));
            Assert.Equal(sent, m_Fixture.Server.Received.Count);
        }

        [Fact]
        public void CDownloadBigFile_resumes_with_a_range_and_appends_the_rest()
        {
            byte[] data = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
            m_Fixture.Server.Files["big.bin"] = data;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "big.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data.Take(6000).ToArray());

            int completed = -1, lastDone = 0, lastLength = 0;
            NetworkModule.Instance.CDownloadBigFile(m_Fixture.FileUrl("big.bin"), path, index => completed = index,
                (index, done, length) => { lastDone = done; lastLength = length; }, 6000, 3);
            Assert.True(EngineLoop.RunUntil(() => completed >= 0, 20));

            Assert.Equal(3, completed);
            Assert.Equal("bytes=6000-", m_Fixture.Server.Received.Last().Headers["Range"]);
            Assert.Equal(data, File.ReadAllBytes(path));
            Assert.Equal(20000, lastDone);
            Assert.Equal(20000, lastLength);
        }

        [Fact]
        public void CDownloadBigFile_saves_nothing_and_reports_no_completion_for_a_missing_file()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "missing.bin");
            int completed = -1;
            HTTPRequest request = NetworkModule.Instance.CDownloadBigFile(m_Fixture.FileUrl("missing.bin"), path,
                index => completed = index, null, 0, 3);
            Assert.True(EngineLoop.RunUntil(() => request.State >= HTTPRequestStates.Finished, 20));
            EngineLoop.Frames(5);

            Assert.Equal(-1, completed);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void CDownloadBigFile_reports_no_completion_for_a_body_shorter_than_announced()
        {
            m_Fixture.Server.Files["cut.bin"] = new byte[6000];
            m_Fixture.Server.Announced["cut.bin"] = 20000;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "cut.bin");
            int completed = -1;
            HTTPRequest request = NetworkModule.Instance.CDownloadBigFile(m_Fixture.FileUrl("cut.bin"), path,
                index => completed = index, null, 0, 3);
            HTTPRequest managers = HttpDownloadBigFileManager.Instance.CDownloadBigFile(m_Fixture.FileUrl("cut.bin"), path + "2",
                index => completed = index, null, 0, 4);
            Assert.True(EngineLoop.RunUntil(() => request.State >= HTTPRequestStates.Finished && managers.State >= HTTPRequestStates.Finished, 20));
            EngineLoop.Frames(5);

            Assert.Equal(-1, completed);
        }

        [Fact]
        public void An_email_registration_that_waited_for_a_session_carries_its_id()
        {
            var data = new PriviZo.Network.Login.Data.EmailRegisterRequestData { email = "dora@mail.example", password = "n3w" };
            new EmailRegisterRequestSession(data).Register();
            Assert.True(EngineLoop.RunUntil(() => m_Fixture.Server.Received.Any(r => r.Path.Contains("/users/emails")), 20));
            Assert.Matches("\"session_id\":\"[0-9a-f]{8}\"", m_Fixture.Server.Received.Last().Body);
        }
    }
}
