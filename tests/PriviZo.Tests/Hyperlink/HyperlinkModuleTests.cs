using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PriviZo.Hyperlink;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Hyperlink
{
    // Links are followed as the editor joins them: its handler makes each kind's controller with
    // start, success and fail callbacks. A site on 127.0.0.1 answers the URL checks.
    public class HyperlinkModuleTests : IDisposable
    {
        private readonly HttpListener server = new HttpListener();
        private readonly List<string> requests = new List<string>();
        private readonly List<string> results = new List<string>();
        private readonly List<int> switchedTo = new List<int>();
        private readonly int port;

        public HyperlinkModuleTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            EngineLoop.Reset();
            HyperlinkModule.Instance.Initialize();
            HyperlinkModule.Instance.OnGetHyperlinkControllerEvent += GetController;
        }

        public void Dispose()
        {
            HyperlinkModule.Instance.OnGetHyperlinkControllerEvent -= GetController;
            server.Close();
        }

        // Only /page is there.
        private void Serve()
        {
            try
            {
                while (server.IsListening)
                {
                    HttpListenerContext ctx = server.GetContext();
                    lock (requests)
                        requests.Add(ctx.Request.Url.AbsolutePath);
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/page" ? 200 : 404;
                    byte[] body = Encoding.UTF8.GetBytes("page");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private IHyperlinkController GetController(IHyperlinkData data)
        {
            IHyperlinkController controller;
            if (data is IHyperlinkSwitchPageData)
            {
                controller = new HyperlinkSwitchPageController(data)
                {
                    GetPageIndexFunc = d => d.SwitchPageType == HyperlinkSwitchPageType.SwitchTitlePage ? d.PageIndex : -1,
                    SwitchPageAction = index => switchedTo.Add(index)
                };
            }
            else if (data is IHyperlinkOpenFileData)
            {
                controller = new HyperlinkOpenFileController(data);
            }
            else
            {
                controller = new HyperlinkOpenURLController(data);
            }
            controller.OnHyperlinkStart = () => results.Add("start " + data.HyperlinkName);
            controller.OnHyperlinkSuccess = () => results.Add("success " + data.HyperlinkName);
            controller.OnHyperlinkFail = () => results.Add("fail " + data.HyperlinkName);
            return controller;
        }

        private int Requests(string path)
        {
            lock (requests)
                return requests.FindAll(p => p == path).Count;
        }

        [Fact]
        public void FollowsASlideAFileAndAUrl()
        {
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkSwitchPageData { SwitchPageType = HyperlinkSwitchPageType.SwitchTitlePage, PageIndex = 2 });
            Assert.Equal(new[] { 2 }, switchedTo);
            Assert.Equal(new[] { "start 幻灯片3", "success 幻灯片3" }, results);

            // A file opens as the system opens it; here it is a script that leaves a mark.
            string dir = Path.Combine(Path.GetTempPath(), "hyperlink-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "open me.sh");
            File.WriteAllText(script, "#!/bin/sh\necho opened > \"$(dirname \"$0\")/mark\"\n");
            Process("chmod", "+x \"" + script + "\"");
            results.Clear();
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkOpenFileData { FilePath = script });
            Assert.Equal(new[] { "start " + script, "success " + script }, results);
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(dir, "mark")), 5000));

            // A web address without a scheme is checked as http.
            results.Clear();
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkOpenURLData { Url = "127.0.0.1:" + port + "/page" });
            Assert.True(EngineLoop.RunUntil(() => Requests("/page") == 1, 10f));
            Assert.DoesNotContain(results, r => r.StartsWith("fail", StringComparison.Ordinal));
        }

        [Fact]
        public void MissingTargetsFailWithoutOpeningAnything()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pptx");
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkOpenFileData { FilePath = missing });
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkSwitchPageData { SwitchPageType = HyperlinkSwitchPageType.SwitchNextPage });
            Assert.Equal(new[] { "start " + missing, "fail " + missing, "start 下一张幻灯片", "fail 下一张幻灯片" }, results);
            Assert.Empty(switchedTo);

            string gone = "http://127.0.0.1:" + port + "/gone";
            results.Clear();
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkOpenURLData { Url = gone });
            Assert.True(EngineLoop.RunUntil(() => results.Count == 2, 10f));
            Assert.Equal(new[] { "start " + gone, "fail " + gone }, results);
        }

        [Fact]
        public void AnHttpsLinkIsCheckedOverHttpsNotDowngraded()
        {
            // The site on 127.0.0.1 speaks plain http only, so a secure link to it cannot be reached.
            string secure = "https://127.0.0.1:" + port + "/page";
            HyperlinkModule.Instance.InvokeHyperlink(new HyperlinkOpenURLData { Url = secure });
            Assert.True(EngineLoop.RunUntil(() => results.Count == 2, 10f));
            Assert.Equal(new[] { "start " + secure, "fail " + secure }, results);
            Assert.Equal(0, Requests("/page"));
        }

        private static void Process(string file, string args)
        {
            using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file, args) { UseShellExecute = false }))
                p.WaitForExit();
        }
    }
}
