using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GarreLor;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Res
{
    // ResFactory is one per process and takes its settings at the first Init, so every test here
    // shares one root, whose settings name a resource server this class runs on 127.0.0.1.
    public class ResFactoryTests
    {
        private const string ServedId = "6f1c2d3e-4a5b-4c6d-8e9f-0a1b2c3d4e5f";
        private const string ServedText = "{\"weather\":\"rain\"}";

        internal static readonly Lazy<string> s_Root = new Lazy<string>(Setup);
        private static readonly List<string> s_Requests = new List<string>();

        private static string Setup()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            new Thread(() => Serve(server)) { IsBackground = true }.Start();

            string root = Path.Combine(Path.GetTempPath(), "resfactory-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(root + "ResFactory");
            string host = "http://127.0.0.1:" + port;
            File.WriteAllText(root + "ResFactory/ResManagerConfig.json",
                "{\"NdrHost\":\"" + host + "\",\"CsHost\":\"" + host + "\",\"IsNeedCheckUpdate\":\"true\"}");
            ResFactory.Instance.Init(root, false, "ResManagerCache");
            return root;
        }

        // The resource server: what it holds for an id, and the files themselves.
        private static void Serve(HttpListener server)
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx = server.GetContext();
                string path = ctx.Request.Url.AbsolutePath;
                lock (s_Requests)
                    s_Requests.Add(ctx.Request.Url.PathAndQuery);
                string body = null;
                if (path == "/v0.1/resources/" + ServedId)
                    body = "{\"identifier\":\"" + ServedId + "\",\"preview\":{},"
                        + "\"tech_info\":{\"source\":{\"location\":\"${ref-path}/res/weather.json\",\"size\":" + ServedText.Length + "}},"
                        + "\"life_cycle\":{\"last_update\":\"1700000000\"}}";
                else if (path == "/v0.1/static/res/weather.json" && ctx.Request.Url.Query == "?ver=1700000000")
                    body = ServedText;
                ctx.Response.StatusCode = body == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private static DownloadData GetAsset(string id)
        {
            DownloadData result = null;
            ResFactory.Instance.GetAssetFile(id, data => result = data, null, false, "SOURCE_FILE");
            Assert.True(EngineLoop.RunUntil(() => result != null, 10f), "no answer for " + id);
            return result;
        }

        // Runs in a fresh application domain: a new ResFactory opens the cache the first one left.
        private static void FindAfterRestart()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            ResFactory.Instance.Init((string)domain.GetData("root"), true, "ResManagerCache");
            domain.SetData("path", ResFactory.Instance.GetFilePathByResourceId((string)domain.GetData("id")));
        }

        private static string FindInRestartedProgram(string root, string id)
        {
            AppDomain domain = AppDomain.CreateDomain("restarted", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("root", root);
            domain.SetData("id", id);
            domain.DoCallBack(FindAfterRestart);
            return (string)domain.GetData("path");
        }

        [Fact]
        public void LocalFileIsCachedAndFoundByIdAgainAfterRestart()
        {
            EngineLoop.Reset();
            string root = s_Root.Value;
            string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(source, new byte[] { 1, 2, 3, 4 });

            Dictionary<string, string> saved = null;
            ResFactory.Instance.SaveLocalResourceToCache(source, (resDic, errMsg) => saved = resDic);

            Assert.Single(saved);
            foreach (KeyValuePair<string, string> entry in saved)
            {
                Assert.StartsWith(root + "ResManagerCache/", entry.Value);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(entry.Value));
                Assert.Equal(entry.Value, ResFactory.Instance.GetFilePathByResourceId(entry.Key, "", "", ""));

                // The row is written in the background; a restart sees it once it is stored.
                string found = "";
                for (int i = 0; i < 50 && found == ""; i++)
                {
                    Thread.Sleep(100);
                    found = FindInRestartedProgram(root, entry.Key);
                }
                Assert.Equal(entry.Value, found);
            }
        }

        [Fact]
        public void SameContentKeepsItsResourceId()
        {
            _ = s_Root.Value;
            string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            string second = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(first, "same");
            File.WriteAllText(second, "same");

            List<LocalResInfo> infos = null;
            ResFactory.Instance.SaveLocalResAndInfoToCache(new List<BasicModel>
            {
                new BasicModel(first, LODValue.LOD0, ResStyle.NONE, FileCategory.NONE),
                new BasicModel(second, LODValue.LOD0, ResStyle.NONE, FileCategory.NONE),
            }, (list, errMsg) => infos = list);

            Assert.Equal(2, infos.Count);
            Assert.False(infos[0].m_bDuplicate);
            Assert.True(infos[1].m_bDuplicate);
            Assert.Equal(infos[0].m_ResourceId, infos[1].m_ResourceId);
        }

        [Fact]
        public void MissingResourceIsFetchedFromTheServerAndCached()
        {
            EngineLoop.Reset();
            _ = s_Root.Value;
            Assert.Equal("", ResFactory.Instance.GetFilePathByResourceId(ServedId));

            DownloadData data = GetAsset(ServedId);

            Assert.True(string.IsNullOrEmpty(data.Error), data.Error);
            Assert.Equal(ServedText, File.ReadAllText(data.LocalPath));
            Assert.Equal(data.LocalPath, ResFactory.Instance.GetFilePathByResourceId(ServedId));

            // The cached copy is as new as the server's, so asking again downloads nothing.
            Assert.Equal(data.LocalPath, GetAsset(ServedId).LocalPath);
            lock (s_Requests)
                Assert.Single(s_Requests, "/v0.1/static/res/weather.json?ver=1700000000");
        }

        [Fact]
        public void ResourceTheServerLacksGivesNetErrorAndNoPath()
        {
            EngineLoop.Reset();
            _ = s_Root.Value;

            DownloadData data = GetAsset("00000000-1111-2222-3333-444444444444");

            Assert.Equal(ResFactoryErrorCode.NetError, data.ErrorCode);
            Assert.True(string.IsNullOrEmpty(data.LocalPath));
        }
    }
}
