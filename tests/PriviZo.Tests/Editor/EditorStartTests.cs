using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using PriviZo.Tests.Document;
using PriviZo.Tests.Start;
using Tomato.Modularity;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;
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
            domain.SetData("initialised", EditorRun.RunUntil(() => initComplete && log.Contains("SendInitSuccess")));
            domain.SetData("log", log.ToArray());
            domain.SetData("files", FileManager.Instance.FileCount);
            domain.SetData("pages", FileManager.Instance.CurrentFile == null ? -1 : FileManager.Instance.CurrentFile.PageCount);
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            domain.SetData("dlgMain", dlgMain != null && dlgMain.gameObject.activeInHierarchy);
            domain.SetData("menuBars", dlgMain == null ? new string[0] : dlgMain.GetComponentsInChildren<MenuBarBase>(true).Select(m => m.GetType().Name).ToArray());
            domain.SetData("activeMenuBars", dlgMain == null ? new string[0] : dlgMain.GetComponentsInChildren<MenuBarBase>().Select(m => m.GetType().Name).ToArray());
            // A click on the insert tab shows its bar in place of the start bar.
            if (dlgMain != null)
            {
                dlgMain.transform.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
                EngineLoop.Frame();
                domain.SetData("afterInsertTab", dlgMain.GetComponentsInChildren<MenuBarBase>().Select(m => m.GetType().Name).ToArray());
            }
            Application.Quit();
        }

        // An exception a module's initialisation caught and logged (LogHelper.LogError of the exception).
        private static bool IsException(string line)
        {
            return Regex.IsMatch(line, @"^[\w.]+Exception: ");
        }

        [Fact]
        public void TheStartReachesInitSuccessWithOneBlankFileOfOnePageAndTheMainWindowWithItsMenuBars()
        {
            AppDomain domain = StartChainTests.StartInItsOwnFolders(StartTheEditor);
            var log = (string[])domain.GetData("log");
            Assert.True((bool)domain.GetData("initialised"));
            Assert.DoesNotContain(log, IsException);
            // The temp folder the image module caches in is emptied, not removed.
            Assert.DoesNotContain(log, l => l.Contains("cache Path is not Exist"));
            Assert.Contains(log, l => l.StartsWith("EltaTixModule Initialize time"));
            Assert.Contains(log, l => l.StartsWith("AppManager Initialize total time"));
            Assert.Equal(1, (int)domain.GetData("files"));
            Assert.Equal(1, (int)domain.GetData("pages"));
            Assert.True((bool)domain.GetData("dlgMain"));
            // The start bar holds the text, paragraph and shortcut insert bars it loads.
            Assert.Equal(new[] { "StartMenuBar", "TextMenuBar", "ParagraphMenuBar", "ShortcutInsertMenubar", "InsertMenuBar", "AnimationMenuBar", "FormatMenuBar" }, (string[])domain.GetData("menuBars"));
            Assert.Equal(new[] { "StartMenuBar", "TextMenuBar", "ParagraphMenuBar", "ShortcutInsertMenubar" }, (string[])domain.GetData("activeMenuBars"));
            Assert.Equal(new[] { "InsertMenuBar" }, (string[])domain.GetData("afterInsertTab"));
        }

        // The file scene the document adapter makes for a new file.
        private const string BlankFileMade = "ND3DPAdapter.CreateSceneNode 文件场景节点创建完成";

        // The program itself, as a user starts it with a file: the Launcher beside the tests, under Mono with
        // its own roaming and mutex folders, until its console log holds every outcome line, then it is ended
        // (at the latest it quits itself after a generous ceiling); its console log comes back.
        private static string RunTheProgram(string argument, params string[] outcomes)
        {
            string home = DocumentTests.TempPath("home");
            Directory.CreateDirectory(home);
            var info = new ProcessStartInfo("mono", "Launcher.exe \"" + argument + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
            };
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            info.EnvironmentVariables["TMPDIR"] = home;
            info.EnvironmentVariables["LAUNCHER_RUN_SECONDS"] = "300";
            var output = new StringBuilder();
            var awaited = new List<string>(outcomes);
            using (Process process = Process.Start(info))
            {
                string line;
                while (awaited.Count > 0 && (line = process.StandardOutput.ReadLine()) != null)
                {
                    output.AppendLine(line);
                    awaited.RemoveAll(line.Contains);
                }
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit();
            }
            return output.ToString();
        }

        [Fact]
        public void AFileOnTheCommandLineIsOpenedInsteadOfABlankFile()
        {
            EngineLoop.Reset();
            _ = FileManagerTests.s_Initialized.Value;
            string path = DocumentTests.TempPath("start.3dpx");
            FileManager manager = FileManager.Instance;
            manager.Create(true);
            FileInstance file = manager.CurrentFile;
            manager.CreateBlankPage(file);
            manager.CreateBlankPage(file);
            manager.Save(file, path);
            manager.CloseFile(file);

            string output = RunTheProgram(path, "Open compeleted " + path, "SendInitSuccess");

            Assert.Contains("CommandLineArgs 1 " + path, output);
            Assert.DoesNotContain(BlankFileMade, output);
            Assert.Contains("Open start load " + path, output);
            Assert.Contains("Open compeleted " + path, output);
            // Its three pages, in order.
            Assert.Equal(new[] { "0", "1", "2" }, Regex.Matches(output, @"ND3DPAdapter\.LoadPageScene \S+?(\d+) ").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("SendInitSuccess", output);
        }

        // A .3dpx argument stands for the file to open, so no blank file is made even when it is missing
        // (the editor starts with no file); a file of another type gets the blank file. Neither is opened.
        [Theory]
        [InlineData("missing.3dpx", false, false)]
        [InlineData("notes.txt", true, true)]
        public void AMissingOrUnknownFileOnTheCommandLineIsNotOpened(string name, bool exists, bool blankFile)
        {
            string path = DocumentTests.TempPath(name);
            if (exists)
                File.WriteAllText(path, "notes");

            // The start applies the command line before it reports its success.
            string output = RunTheProgram(path, "SendInitSuccess");

            Assert.Contains("CommandLineArgs 1 " + path, output);
            Assert.Equal(blankFile, output.Contains(BlankFileMade));
            Assert.DoesNotContain("Open start load", output);
            Assert.Contains("SendInitSuccess", output);
        }

        // Loads the mobile shell's module "3DPPTMobileEditor" as the module loader does (its IModule's
        // Initialize), in a scene that holds the main scene's canvas and cameras, and runs its start.
        private static void StartTheMobileShell()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            var log = new List<string>();
            Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);
            MobileShellTests.Start();
            domain.SetData("log", log.ToArray());
            domain.SetData("dlgs", ValsaRo.BaseUIManager.Instance.GetExistDlgs().Select(d => d.GetType().Name).ToArray());
        }

        [Fact]
        public void TheMobileShellStartsItsComponentsAndOpensItsMainViewInEditState()
        {
            AppDomain domain = AppDomain.CreateDomain("mobile", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(StartTheMobileShell);
            var log = (string[])domain.GetData("log");
            // Its components, each started once and in order; the state one last.
            Assert.Equal(new[] { "FileManager", "LO解析", "场景", "截图", "转场特效", "PPT状态" },
                log.Where(l => l.Contains(" init at ")).Select(l => l.Substring(0, l.IndexOf(" init at "))));
            Assert.Contains(log, l => l.StartsWith("YanYi Mobile Start At "));
            // Entering Edit opens the main view; its bottom menu opens the Recent tab with its top bar
            // and file list.
            Assert.Equal(new[] { "DlgDownMenuBar", "DlgRecentTopMenubar", "DlgRecentFileView", "DlgRecentMainView", "DlgMain" },
                (string[])domain.GetData("dlgs"));
        }
    }
}
