using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BestHTTP;
using HTTPModule;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Network
{
    public class NDHttpManagerTests : IDisposable
    {
        private readonly SignInFixture m_Fixture = new SignInFixture();
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ndhttp-" + Guid.NewGuid().ToString("N"));

        public NDHttpManagerTests()
        {
            // The program makes its main-loop dispatcher at start, as the editor's AppManager does.
            var loom = LordeMex.Loom.Current;
        }

        public void Dispose()
        {
            m_Fixture.Dispose();
        }

        private Uri Url(string path)
        {
            return new Uri(m_Fixture.Server.ProxyUri, path);
        }

        private static NDHttpResponse Wait(Func<OnNDRequestFinishedDelegate, NDHttpRequest> send)
        {
            NDHttpResponse answer = null;
            bool done = false;
            send((req, resp) => { answer = resp; done = true; });
            Assert.True(EngineLoop.RunUntil(() => done, 20));
            return answer;
        }

        [Fact]
        public void SendRequest_puts_GET_params_in_the_query_and_POST_params_in_the_form()
        {
            var param = new Dictionary<string, string> { { "page", "2" }, { "size", "10" } };
            var cookies = new List<HTTPModule.Cookie> { new HTTPModule.Cookie("sid", "abc", "/", "127.0.0.1") };
            NDHttpResponse get = Wait(cb => NDHttpManager.Instance.SendRequest(Url("echo/list"), param, HTTPMethods.Get, true, false, cb, cookies));
            Assert.Equal("GET /echo/list?page=2&size=10 ", Encoding.UTF8.GetString(get.Data));
            Assert.Equal("sid=abc", m_Fixture.Server.Received.Last().Headers["Cookie"]);

            NDHttpResponse post = Wait(cb => NDHttpManager.Instance.SendRequest(Url("echo/list"), param, HTTPMethods.Post, true, false, cb, null));
            Assert.Equal("POST /echo/list page=2&size=10", Encoding.UTF8.GetString(post.Data));
        }

        [Fact]
        public void Upload_sends_the_file_under_its_key_and_reports_progress()
        {
            Directory.CreateDirectory(m_Dir);
            string file = Path.Combine(m_Dir, "slide.png");
            byte[] bytes = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(file, bytes);
            long uploaded = 0;
            NDHttpResponse resp = Wait(cb => NDHttpManager.Instance.Upload(Url("upload"), new Hashtable { { "title", "deck" } },
                new FileData("file", file), HTTPMethods.Post, true, false, cb, (req, sent, length) => uploaded = sent, null));
            Assert.Equal("slide.png=5000;", Encoding.UTF8.GetString(resp.Data));
            Assert.Equal(bytes, m_Fixture.Server.Files["slide.png"]);
            Assert.True(uploaded > 5000);
        }

        private static string CacheName(Uri uri)
        {
            return string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(uri.ToString())).Select(b => b.ToString("x2")));
        }

        [Fact]
        public void A_resumable_download_asks_for_the_rest_and_copies_the_whole_file()
        {
            byte[] data = Enumerable.Range(0, 30000).Select(i => (byte)(i % 251)).ToArray();
            m_Fixture.Server.Files["model.fbx"] = data;
            Uri uri = Url("files/model.fbx");
            Directory.CreateDirectory(m_Dir);
            File.WriteAllBytes(Path.Combine(m_Dir, CacheName(uri)), data.Take(12000).ToArray());
            string real = Path.Combine(m_Dir, "model.fbx");

            int shown = 0, total = 0;
            NDHttpResponse resp = Wait(cb => NDHttpManager.Instance.SendRequest(new NDHttpRequest(uri, HTTPMethods.Get, true, false, cb,
                (req, done, length) => { shown = done; total = length; }, true, m_Dir, real)));

            Assert.Equal("bytes=12000-", m_Fixture.Server.Received.Last().Headers["Range"]);
            Assert.Equal(data, File.ReadAllBytes(real));
            Assert.Equal(Path.Combine(m_Dir, CacheName(uri)), resp.filePath);
            Assert.Equal(30000, total);
            Assert.Equal(30000, shown);
        }

        [Fact]
        public void Download_without_a_cache_fetches_it_whole_and_a_missing_file_reports_the_failure()
        {
            m_Fixture.Server.Files["a.txt"] = Encoding.UTF8.GetBytes("first text");
            NDHttpResponse resp = Wait(cb => NDHttpManager.Instance.Download(Url("files/a.txt"), null, HTTPMethods.Get, true, false, cb, null, null, true, m_Dir));
            Assert.False(m_Fixture.Server.Received.Last().Headers.ContainsKey("Range"));
            Assert.Equal("first text", File.ReadAllText(resp.filePath));

            NDHttpResponse missing = Wait(cb => NDHttpManager.Instance.Download(Url("files/none.txt"), null, HTTPMethods.Get, true, false, cb, null, null, true, m_Dir));
            Assert.Equal(404, missing.response.StatusCode);
        }
    }
}
