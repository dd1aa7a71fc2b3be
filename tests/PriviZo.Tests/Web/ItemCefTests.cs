using System;
using System.Collections.Generic;
using Autofac;
using CalsaVoCommon;
using EvvoTix;
using EvvoTix.CefHelper;
using PriviZo.Network.Login;
using PriviZo.Tests.Network;
using System.Text;
using UnityEngine.Events;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Web
{
    // The web-page and word-card elements as the editor makes them: the factories of ItemCefPlugin/ by key from the
    // container build the items of EvvoTix/, which open their page in the browser component; once the page
    // has loaded they ask it for its text (message 50004) and hand that to OnReceiveContent.
    public class ItemCefTests : IDisposable
    {
        private readonly List<string> log = new List<string>();
        private readonly GameObject parent;

        public ItemCefTests()
        {
            EngineLoop.Reset();
            DependencyInjection.Init();
            parent = new GameObject("Page", typeof(RectTransform));
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
                log.Add(condition);
        }

        private static IElementFactory Factory(string key)
        {
            return DependencyInjection.Container.ResolveKeyed<IElementFactory>(key);
        }

        [Fact]
        public void WebPagesOpenTheirUrlsAndHandBackThePageText()
        {
            var contents = new List<string>();
            var first = (ItemCefWeb)Factory("ItemCefWeb").Create("{\"urlPath\":\"http://one.example/a\",\"Width\":800,\"Height\":600}", parent);
            var second = (ItemCefWeb)Factory("ItemCefWeb").Create("{\"urlPath\":\"http://two.example/b\",\"Width\":400,\"Height\":300}", parent);
            first.OnReceiveContent = c => contents.Add("1:" + c);
            second.OnReceiveContent = c => contents.Add("2:" + c);

            EngineLoop.Frames(2);

            Assert.Equal(new[] { "1:http://one.example/a", "2:http://two.example/b" }, contents);
            var web = first.Root.GetComponent<NdrWebUIComponent>();
            Assert.Equal(800, web.Texture.width);
            Assert.Equal(600, web.Texture.height);
            Assert.True(first.Root.GetComponent<Canvas>().overrideSorting);
            Assert.Equal(Vector3.zero, first.Root.GetComponent<BoxCollider>().size);
            Assert.Same(parent.transform, second.Root.transform.parent);
            Assert.Empty(log);
        }

        [Fact]
        public void PagesPlayedAgainAfterEditingStillHandBackTheirText()
        {
            var contents = new List<string>();
            var page = (ItemCefWeb)Factory("ItemCefWeb").Create("{\"urlPath\":\"http://one.example/a\",\"Width\":800,\"Height\":600}", parent);
            var card = (ItemCefWordCard)Factory("ItemDataWordCard").Create("{\"toolPath\":\"C:/tools/card.exe\",\"urlPath\":\"http://cards.example/w\",\"Width\":640,\"Height\":480}", parent);
            page.OnReceiveContent = c => contents.Add("page:" + c);
            card.OnReceiveContent = c => contents.Add("card:" + c);
            EngineLoop.Frames(2);
            contents.Clear();

            page.OnEnterEditor();
            card.OnEnterEditor();
            page.OnEnterPlay();
            card.OnEnterPlay();
            EngineLoop.Frames(2);

            Assert.Equal(new[] { "page:http://one.example/a", "card:http://cards.example/w" }, contents);
        }

        [Fact]
        public void AWordCardWithoutItsToolOpensNothing()
        {
            var contents = new List<string>();
            var card = (ItemCefWordCard)Factory("ItemDataWordCard").Create("{\"toolPath\":\"C:/tools/card.exe\",\"urlPath\":\"http://cards.example/w\",\"Width\":640,\"Height\":480}", parent);
            var noTool = (ItemCefWordCard)Factory("ItemDataWordCard").Create("{\"urlPath\":\"http://cards.example/x\",\"Width\":640,\"Height\":480}", parent);
            card.OnReceiveContent = contents.Add;
            noTool.OnReceiveContent = contents.Add;

            EngineLoop.Frames(2);

            Assert.Equal(new[] { "http://cards.example/w" }, contents);
            Assert.Null(noTool.Root.GetComponent<NdrWebUIComponent>().Texture);
        }

        [Fact]
        public void OnlyMessage50004WithJsonReachesTheContent()
        {
            var contents = new List<string>();
            var item = (ItemCefWeb)Factory("ItemCefWeb").Create("{\"Width\":10,\"Height\":10}", parent);
            item.OnReceiveContent = contents.Add;
            var web = item.Root.GetComponent<NdrWebUIComponent>();

            web.OnReceiveCopyData.Invoke(50004, "{\"info\":\"score 3\"}");
            web.OnReceiveCopyData.Invoke(50004, "not json");
            web.OnReceiveCopyData.Invoke(40000, "{\"info\":\"other\"}");
            web.OnReceiveCopyData.Invoke(50004, "");

            Assert.Equal(new[] { "score 3" }, contents);
            Assert.Single(log);
        }

        [Fact]
        public void AnEmptyBuildParamIsRefused()
        {
            Assert.Throws<ArgumentNullException>(() => Factory("ItemCefWeb").Create("", parent));
            Assert.Throws<ArgumentNullException>(() => Factory("ItemDataWordCard").Create("{}", null));
        }

        [Fact]
        public void TheLotteryUrlCarriesTheSignedLoginHeader()
        {
            var signedOut = new ItemDataCefWeb { urlPath = "http://kept.example/" };
            LoginModule.Instance.isLogin = false;
            signedOut.CreateLotteryURL();
            Assert.Equal("http://kept.example/", signedOut.urlPath);

            using (var fixture = new SignInFixture())
            {
                fixture.Server.Accounts["alice"] = new[] { "s3cret", "u-1001" };
                bool loggedIn = false;
                UnityAction<object[]> done = args => loggedIn = true;
                LoginModule.Instance.onLoginComplete += done;
                LoginModule.Instance.CLogin("alice", "s3cret");
                Assert.True(EngineLoop.RunUntil(() => loggedIn, 20));
                LoginModule.Instance.onLoginComplete -= done;

                var data = new ItemDataCefWeb();
                data.CreateLotteryURL();

                Assert.Equal("http://lotteryweb.example/#/login/" + data.uckey, data.urlPath);
                string header = Encoding.Default.GetString(Convert.FromBase64String(data.uckey));
                Assert.StartsWith("Authorization:MAC id=", header);
                Assert.EndsWith(",request_uri=\"/\",host=\"" + LoginModule.Instance.GetUCHost() + "\"", header);
            }
        }
    }
}
