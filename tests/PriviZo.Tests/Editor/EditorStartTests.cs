using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EltaTix;
using GalroRo;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.Editor
{
    public class EditorStartTests
    {
        // Runs the Launcher's scenes until the editor's AppManager has initialised (its OnInitComplete),
        // tells what the start made, then quits the program as its window's close does at the end.
        private static void StartTheEditor()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            bool initComplete = false;
            AppManager.OnInitComplete += () => initComplete = true;
            EngineLoop.FixedStep = 0.1f;
            Launcher.Program.RegisterScenes();
            EngineLoop.Start();
            domain.SetData("initialised", EngineLoop.RunUntil(() => initComplete && log.Contains("SendInitSuccess"), 60f));
            domain.SetData("log", log.ToArray());
            domain.SetData("files", FileManager.Instance.FileCount);
            domain.SetData("pages", FileManager.Instance.CurrentFile == null ? -1 : FileManager.Instance.CurrentFile.PageCount);
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            domain.SetData("dlgMain", dlgMain != null && dlgMain.gameObject.activeInHierarchy);
            domain.SetData("menuBars", dlgMain == null ? new string[0] : dlgMain.GetComponentsInChildren<MenuBarBase>(true).Select(m => m.GetType().Name).ToArray());
            domain.SetData("activeMenuBars", dlgMain == null ? new string[0] : dlgMain.GetComponentsInChildren<MenuBarBase>().Select(m => m.GetType().Name).ToArray());
            Application.Quit();
        }

        // Each start in a fresh application domain, as each start of the program is a fresh process, with its
        // own roaming folder (the user's ApplicationData) and its own folder for the single-instance mutex.
        private static AppDomain Start()
        {
            string home = Path.Combine(Path.GetTempPath(), "privizo-editor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string tmp = Environment.GetEnvironmentVariable("TMPDIR");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("TMPDIR", home);
            try
            {
                AppDomain domain = AppDomain.CreateDomain("editor", null, AppDomain.CurrentDomain.SetupInformation);
                domain.DoCallBack(StartTheEditor);
                return domain;
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                Environment.SetEnvironmentVariable("TMPDIR", tmp);
            }
        }

        // An exception a module's initialisation caught and logged (LogHelper.LogError of the exception).
        private static bool IsException(string line)
        {
            return Regex.IsMatch(line, @"^[\w.]+Exception: ");
        }

        [Fact]
        public void TheStartReachesInitSuccessWithOneBlankFileOfOnePageAndTheMainWindowWithItsMenuBars()
        {
            AppDomain domain = Start();
            try
            {
                var log = (string[])domain.GetData("log");
                Assert.True((bool)domain.GetData("initialised"));
                Assert.DoesNotContain(log, IsException);
                Assert.Contains(log, l => l.StartsWith("EltaTixModule Initialize time"));
                Assert.Contains(log, l => l.StartsWith("AppManager Initialize total time"));
                Assert.Equal(1, (int)domain.GetData("files"));
                Assert.Equal(1, (int)domain.GetData("pages"));
                Assert.True((bool)domain.GetData("dlgMain"));
                Assert.Equal(new[] { "StartMenuBar", "InsertMenuBar", "AnimationMenuBar", "FormatMenuBar" }, (string[])domain.GetData("menuBars"));
                Assert.Equal(new[] { "StartMenuBar" }, (string[])domain.GetData("activeMenuBars"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
