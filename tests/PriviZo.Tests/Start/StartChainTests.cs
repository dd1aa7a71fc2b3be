using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssemblyManager;
using Autofac;
using FrameworkCore;
using FrameworkShell;
using PriviZo.Tests.Plugins;
using RenleNix;
using RenleNix.TomatoModule;
using RenleNix.UISystem;
using Tomato.Modularity;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace PriviZo.Tests.Start
{
    public class StartChainTests
    {
        private static readonly string ConfigPath = Application.streamingAssetsPath + "/3DFramework/Config/Launcher.config";

        private readonly List<string> _log = new List<string>();

        // Runs the Launcher's scenes, from the splash until the main scene's shell has woken, and
        // tells what the start made. In the domain the test gives it.
        private static void StartLikeTheLauncher()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            int runsBefore = ModuleLoaderTests.Started.Count(s => s == "TestBase");
            EngineLoop.FixedStep = 0.1f;
            Launcher.Program.RegisterScenes();
            EngineLoop.Start();
            domain.SetData("woke", EngineLoop.RunUntil(() => Object.FindObjectOfType<FrameworkShellBehaviour>() != null, 5f));
            domain.SetData("log", log.ToArray());
            domain.SetData("runs", ModuleLoaderTests.Started.Count(s => s == "TestBase") - runsBefore);
            domain.SetData("manager", Bootstrapper.Instance.Get().Container.Resolve<IModuleManager>() != null);
            domain.SetData("plugins", AssemblyMgr.Instance.GetTypes(typeof(IModule)).Select(t => t.FullName).ToArray());
            domain.SetData("canvas", GameObject.Find("Canvas").GetComponent<Canvas>() == FrameworkUIManager.GetInstance().GetMainCanvas());
            GameObject dllImport = GameObject.Find("DllImport");
            domain.SetData("dllNames", dllImport == null ? null : dllImport.GetComponent<DllImportBehaviour>().dllNames.ToArray());
            GameObject menu = GameObject.Find("Menu");
            domain.SetData("menu", menu != null && menu.GetComponent<MenuBehaviour>() != null);
        }

        // Each start in a fresh application domain, as each start of the program is a fresh process:
        // the framework's singletons (ResFactory, AssemblyMgr, the bootstrapper) take one start only.
        private static AppDomain Start()
        {
            AppDomain domain = StartInItsOwnFolders(StartLikeTheLauncher);
            Assert.True((bool)domain.GetData("woke"));
            return domain;
        }

        // A start in a fresh domain with its own roaming folder (the user's ApplicationData) and its own
        // folder for the editor's single-instance mutex, which a start that does not quit keeps.
        internal static AppDomain StartInItsOwnFolders(CrossAppDomainDelegate start)
        {
            string home = Path.Combine(Path.GetTempPath(), "privizo-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string tmp = Environment.GetEnvironmentVariable("TMPDIR");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("TMPDIR", home);
            try
            {
                AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
                domain.DoCallBack(start);
                return domain;
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Environment.SetEnvironmentVariable("TMPDIR", tmp);
            }
        }

        [Fact]
        public void ShellAwakeWithTheShippedConfigMakesItsObjectsAndLoadsItsModulesByName()
        {
            AppDomain domain = Start();
            var log = (string[])domain.GetData("log");
            // The bootstrapper's Run started the modules that are not on demand.
            Assert.Equal(1, (int)domain.GetData("runs"));
            Assert.True((bool)domain.GetData("manager"));
            Assert.Contains(typeof(HeadFootPlugin.HeadFootModule).FullName, (string[])domain.GetData("plugins"));
            Assert.True((bool)domain.GetData("canvas"));
            // Launcher.config's objects, and its modules asked for by name: the editor's 3DPPTEditor
            // and WeatherModule (WeatherModule/) are loaded and initialized.
            Assert.Equal(new[] { "3DPPTEditor", "WeatherModule" }, (string[])domain.GetData("dllNames"));
            Assert.True((bool)domain.GetData("menu"));
            Assert.Contains(log, l => l.StartsWith("EltaTixModule Initialize time"));
            Assert.DoesNotContain("Tomato LoadModule 3DPPTEditor is failed.", log);
            Assert.DoesNotContain("Tomato LoadModule WeatherModule is failed.", log);
            Assert.Contains("<color=yellow>Weather Factory Initialize</color>", log);
            Assert.Contains(log, l => l.StartsWith("MenuManager: menus of ") && l.Contains("HeadFootPlugin"));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("[ \"3DPPTEditor\" ]")]
        public void MissingOrWrongConfigMakesNoObjectAndTheShellGoesOn(string content)
        {
            string saved = ConfigPath + ".saved";
            File.Move(ConfigPath, saved);
            AppDomain domain = null;
            try
            {
                if (content != null)
                    File.WriteAllText(ConfigPath, content);
                domain = Start();

                var log = (string[])domain.GetData("log");
                Assert.Null(domain.GetData("dllNames"));
                Assert.Contains(log, l => l.StartsWith("VLPrefabDataMgr: " + ConfigPath + " is not read: "));
                Assert.Contains("FrameworkCoreSystem: no Launcher.config, no object is created.", log);
                Assert.True((bool)domain.GetData("canvas"));
            }
            finally
            {
                File.Delete(ConfigPath);
                File.Move(saved, ConfigPath);
            }
        }

        [Fact]
        public void ComponentOrFieldTheCodeDoesNotHaveIsSkippedAndTheRestIsMade()
        {
            EngineLoop.Reset();
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "{ \"DllImport\": { \"RenleNix.NoSuchBehaviour\": {}, \"RenleNix.DllImportBehaviour\": { \"dllNames\": 5, \"names\": [] } } }");
            FrameworkCoreSystem.Instance.Init();
            AssemblyMgr.Instance.AddAssembly(new List<System.Reflection.Assembly> { typeof(DllImportBehaviour).Assembly });
            Application.LogCallback onLog = (condition, stackTrace, type) => _log.Add(condition);
            Application.logMessageReceived += onLog;
            try
            {
                FrameworkCoreSystem.Instance.CreateGameObject(VLPrefabDataMgr.ReadTemplateFile(path));
            }
            finally
            {
                Application.logMessageReceived -= onLog;
                File.Delete(path);
            }

            Assert.Empty(GameObject.Find("DllImport").GetComponent<DllImportBehaviour>().dllNames);
            Assert.Contains("FrameworkCoreSystem: RenleNix.NoSuchBehaviour of DllImport is not a VLComponent type.", _log);
            Assert.Contains(_log, l => l.StartsWith("FrameworkCoreSystem: RenleNix.DllImportBehaviour.dllNames does not take 5: "));
            Assert.Contains("FrameworkCoreSystem: RenleNix.DllImportBehaviour has no [VLSerializeField] names.", _log);
            // The emptied list wakes to its notice, not to a load.
            Assert.Contains("Launcher.config中未配置需要初始化的插件", _log);
        }
    }
}
