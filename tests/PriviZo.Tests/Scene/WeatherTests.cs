using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using drabeNia.Tenkoku;
using GarreLor;
using RenleNix.TomatoModule;
using Tenkoku.Core;
using UnityEngine;
using WeatherModule;
using Xunit;

namespace PriviZo.Tests.Scene
{
    public class WeatherTests
    {
        private static readonly string LocalRes = Application.streamingAssetsPath + "/WeatherModule/LocalRes/";

        // The resource server of the test: each id's file, given as its source and its config.
        private static readonly Dictionary<string, string> Served = new Dictionary<string, string>();

        private static string Serve()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext ctx = server.GetContext();
                    string id = ctx.Request.Url.AbsolutePath.Split('/').Last();
                    byte[] body = null;
                    lock (Served)
                    {
                        if (ctx.Request.Url.AbsolutePath.StartsWith("/v0.1/resources/") && Served.ContainsKey(id))
                        {
                            string file = "{\"location\":\"${ref-path}/res/" + id + "\",\"size\":" + new FileInfo(Served[id]).Length + "}";
                            body = Encoding.UTF8.GetBytes("{\"identifier\":\"" + id + "\",\"preview\":{},\"tech_info\":{\"source\":" + file
                                + ",\"config\":" + file + "},\"life_cycle\":{\"last_update\":\"1700000000\"}}");
                        }
                        else if (ctx.Request.Url.AbsolutePath.StartsWith("/v0.1/static/res/") && Served.ContainsKey(id))
                            body = File.ReadAllBytes(Served[id]);
                    }
                    ctx.Response.StatusCode = body == null ? 404 : 200;
                    body = body ?? Encoding.UTF8.GetBytes("not found");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port;
        }

        private static string Save(string path)
        {
            string id = Guid.NewGuid().ToString();
            lock (Served)
                Served[id] = path;
            return id;
        }

        private static string SaveText(string root, string name, string text)
        {
            File.WriteAllText(root + name, text);
            return Save(root + name);
        }

        // The resource set as the weather config names it: every asset a resource of the server
        // (the star map the one given, where one is).
        private static string ResourceConfig(string root, string starMap = null)
        {
            string texture = Save(LocalRes + "masterRamp.png"), rain = Save(LocalRes + "rain.ab"), wind = Save(LocalRes + "wind.ab");
            string thunder = Save(LocalRes + "thunder.ab"), shader = Save(LocalRes + "shaders.ab");
            var res = new WeatherSystemResourceData
            {
                prefab = new Prefabs { tenkokuObject = Save(LocalRes + "tenkoku.ab") },
                texture = new Textures { distortTex = Save(LocalRes + "distortTex.png"), masterRamp = texture, starMap = starMap ?? Save(LocalRes + "starMap.png") },
                other = new Others { flare = Save(LocalRes + "flare.ab"), starData = Save(LocalRes + "starData.txt") },
                audio = new Audios
                {
                    rain = rain, windAmbient = wind, windHigh = wind, windLow = wind, dayAmbient = wind, nightAmbient = wind,
                    thunderClose = new[] { thunder, rain }, thunderDistant = new[] { thunder, wind }, thunderMedium = new[] { thunder, thunder }
                },
                shader = new Shaders { sunShafts = shader, temporalReprojection = shader, velocityBuffer = shader, skyElekScatter = shader, fxFog = shader, blur = shader, skyboxElek = shader, skyboxLegacy = shader }
            };
            return SaveText(root, "resources.json", res.ToJson());
        }

        // A fresh engine and a resource cache whose hosts are the local server.
        private static string InitResources()
        {
            EngineLoop.Reset();
            string root = Path.Combine(Path.GetTempPath(), "weather-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(root + "ResFactory");
            string host = Serve();
            File.WriteAllText(root + "ResFactory/ResManagerConfig.json", "{\"NdrHost\":\"" + host + "\",\"CsHost\":\"" + host + "\",\"IsNeedCheckUpdate\":\"true\"}");
            ResFactory.Instance.Init(root, false, "WeatherCache");
            return root;
        }

        // The weather job in a fresh application domain: ResFactory takes one cache a process.
        private static void LoadWeather()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            string root = InitResources();

            var sun = new GameObject("Sun").AddComponent<Light>();
            sun.type = LightType.Directional;
            Bootstrapper.Instance.Get().Run();
            domain.SetData("module", Bootstrapper.Instance.LoadModule("WeatherModule"));
            var factory = WeatherFactory.Instance;

            string resources = ResourceConfig(root);
            string config = SaveText(root, "weather.json", "{\"resourceGUID\":\"" + resources + "\",\"name\":\"dawn\",\"currentHour\":6,\"currentMinute\":30,\"weather_RainAmt\":0.75}");
            bool? ok = null;
            GameObject sky = null;
            factory.Load(config, (succ, go) => { ok = succ; sky = go; }, null);
            domain.SetData("loaded", EngineLoop.RunUntil(() => ok != null, 60f));
            domain.SetData("ok", ok == true);
            domain.SetData("sunOff", !sun.gameObject.activeSelf);
            if (sky != null)
            {
                var module = sky.GetComponent<TenkokuModule>();
                domain.SetData("time", module.currentHour * 100 + module.currentMinute);
                domain.SetData("rain", module.weather_RainAmt);
                domain.SetData("buildParam", factory.GetBuildParam(sky) == config);
                var lightning = sky.GetComponentInChildren<TenkokuLightningFX>();
                domain.SetData("thunder", lightning.audioThunderNear.Length + lightning.audioThunderDist.Length + lightning.audioThunderMed.Length);
                domain.SetData("library", sky.GetComponentInChildren<TenkokuLib>(true).fogCameraCam != null);
            }

            // The same resources again with new settings: the sky is kept and only set.
            string evening = SaveText(root, "evening.json", "{\"resourceGUID\":\"" + resources + "\",\"currentHour\":19}");
            GameObject again = null;
            factory.Load(evening, (succ, go) => again = go, null);
            EngineLoop.RunUntil(() => again != null, 60f);
            domain.SetData("same", again == sky && sky.GetComponent<TenkokuModule>().currentHour == 19);

            // SaveToFile writes the sky's settings, named after the file.
            string saved = root + "out/night sky.json";
            WeatherSystemManager.SaveToFile(saved);
            domain.SetData("saved", File.ReadAllText(saved));

            // A config that is no weather JSON fails, and nothing is built.
            string broken = SaveText(root, "broken.json", "rain, then sun");
            bool? brokenOk = null;
            GameObject brokenGo = null;
            factory.Load(broken, (succ, go) => { brokenOk = succ; brokenGo = go; }, null);
            EngineLoop.RunUntil(() => brokenOk != null, 60f);
            domain.SetData("broken", brokenOk == false && brokenGo == null);
            // A local config that is not there fails too.
            bool? missingOk = null;
            factory.LoadFromLocal(config, root + "missing.json", (succ, go) => missingOk = succ, null);
            domain.SetData("missing", missingOk == false);

            // Exit puts the scene's own lights back.
            WeatherSystemManager.ExitWeatherSystem();
            domain.SetData("sunBack", sun.gameObject.activeSelf);
            domain.SetData("log", log.ToArray());
        }

        // A resource set whose star map the server does not hold: the load reports failure.
        private static void LoadWeatherMissingAnAsset()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            string root = InitResources();
            Bootstrapper.Instance.Get().Run();
            Bootstrapper.Instance.LoadModule("WeatherModule");
            var factory = WeatherFactory.Instance;

            string resources = ResourceConfig(root, Guid.NewGuid().ToString());
            string config = SaveText(root, "weather.json", "{\"resourceGUID\":\"" + resources + "\",\"currentHour\":6}");
            bool? ok = null;
            GameObject sky = null;
            factory.Load(config, (succ, go) => { ok = succ; sky = go; }, null);
            EngineLoop.RunUntil(() => ok != null, 60f);
            domain.SetData("failed", ok == false && sky == null);
        }

        [Fact]
        public void WeatherWhoseResourcesMissAnAssetReportsFailure()
        {
            AppDomain domain = AppDomain.CreateDomain("weather", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(LoadWeatherMissingAnAsset);
            Assert.True((bool)domain.GetData("failed"));
        }

        [Fact]
        public void WeatherModuleLoadsTheSkyFromItsConfigAndResources()
        {
            AppDomain domain = AppDomain.CreateDomain("weather", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(LoadWeather);
            var log = (string[])domain.GetData("log");
            Assert.True((bool)domain.GetData("loaded"), string.Join("\n", log));
            Assert.True((bool)domain.GetData("module"));
            Assert.True((bool)domain.GetData("ok"), string.Join("\n", log));
            Assert.Equal(630, (int)domain.GetData("time"));
            Assert.Equal(0.75f, (float)domain.GetData("rain"));
            Assert.True((bool)domain.GetData("buildParam"));
            Assert.Equal(6, (int)domain.GetData("thunder"));
            Assert.True((bool)domain.GetData("library"));
            Assert.True((bool)domain.GetData("sunOff"));
            Assert.True((bool)domain.GetData("same"));
            string saved = (string)domain.GetData("saved");
            Assert.Contains("\"name\":\"night sky\"", saved);
            Assert.Contains("\"currentHour\":19", saved);
            Assert.True((bool)domain.GetData("broken"));
            Assert.True((bool)domain.GetData("missing"));
            Assert.True((bool)domain.GetData("sunBack"));
        }
    }
}
