using System;
using System.IO;
using System.Linq;
using GalroRo;
using PriviZo.PPTFile;
using SylaTec;
using Tomato.Modularity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Editor
{
    // The mobile shell (module "3DPPTMobileEditor") started as the module loader starts it, with its user data
    // (the recent-file records) in a folder of the test's own.
    public class MobileShellTests
    {
        private static ValsaRo.DlgBase Dlg(string name)
        {
            return ValsaRo.UIManager.Instance.GetExistDlg(typeof(ValsaRo.DlgBase).Assembly.GetType("ValsaRo." + name, true));
        }

        // The scene's canvas and cameras, then the module's Initialize, as the module loader calls it; runs until
        // its main view and Recent tab are open.
        internal static void Start()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0.1f;
            Application.platform = RuntimePlatform.WindowsPlayer;
            new GameObject("Canvas", typeof(Canvas)).tag = "MainCanvas";
            new GameObject("UICamera", typeof(Camera));
            new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
            Type module = typeof(ValsaRo.DlgBase).Assembly.GetTypes().Single(t => typeof(IModule).IsAssignableFrom(t)
                && ((ModuleAttribute)Attribute.GetCustomAttribute(t, typeof(ModuleAttribute)))?.ModuleName == "3DPPTMobileEditor");
            ((IModule)Activator.CreateInstance(module, true)).Initialize(null);
            EditorRun.RunUntil(() => new[] { "DlgRecentMainView", "DlgMain" }.All(ValsaRo.BaseUIManager.Instance.GetExistDlgs().Select(d => d.GetType().Name).Contains));
        }

        // Two documents of one and two pages, saved and recorded as the shell's recent files.
        private static void SaveTwoFiles()
        {
            Start();
            string dir = (string)AppDomain.CurrentDomain.GetData("dir");
            for (int pages = 1; pages <= 2; pages++)
            {
                FileManager.Instance.Create(true);
                FileInstance file = FileManager.Instance.CurrentFile;
                if (pages == 2)
                    FileManager.Instance.CreateBlankPage(file);
                string path = Path.Combine(dir, "deck" + pages + ".3dpx");
                FileManager.Instance.Save(file, path);
                EngineLoop.RunUntil(() => File.Exists(path), 10f);
                // Opening a file is what records it as recent.
                FileManager.Instance.CloseFile(file);
                ValsaRo.OpenFile.Open(path);
                EngineLoop.RunUntil(() => FileManager.Instance.CurrentFile?.FilePath == path, 10f);
            }
        }

        // The Recent tab's rows; the one-page file opened from the top bar's open button; the two-page file opened
        // from its row, its pages shown, and played.
        private static void OpenFromTheRecentTab()
        {
            Start();
            Transform view = Dlg("DlgRecentFileView").transform;
            var rows = view.GetComponentsInChildren<Button>().Where(b => b.transform.Find("MoreBtn") != null).ToArray();
            AppDomain.CurrentDomain.SetData("rows", rows.Select(r => r.transform.Find("Name").GetComponent<Text>().text).OrderBy(n => n).ToArray());
            // The top bar's open button takes the file picked in the host's open dialog.
            EditorRun.PickFile(Path.Combine((string)AppDomain.CurrentDomain.GetData("dir"), "deck1.3dpx"));
            Dlg("DlgRecentTopMenubar").transform.Find("Panel/OpenFileBtn").GetComponent<Button>().onClick.Invoke();
            EngineLoop.RunUntil(() => FileManager.Instance.CurrentFile?.FilePath?.EndsWith("deck1.3dpx") == true && FileManager.Instance.CurrentFile.PageCount == 1, 10f);
            AppDomain.CurrentDomain.SetData("picked", FileManager.Instance.CurrentFile?.PageCount ?? 0);
            Dlg("DlgFilePageView").transform.Find("TopPanel/BackBtn").GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
            view = Dlg("DlgRecentFileView").transform;
            view.GetComponentsInChildren<Button>().First(b => b.transform.Find("Name")?.GetComponent<Text>().text == "deck2").onClick.Invoke();
            EngineLoop.RunUntil(() => FileManager.Instance.CurrentFile?.PageCount == 2, 10f);
            EngineLoop.RunFor(1f);
            var pageView = Dlg("DlgFilePageView");
            AppDomain.CurrentDomain.SetData("pages", pageView.transform.Find("Scroll View/Viewport/Content").Cast<Transform>().Count(t => t.gameObject.activeSelf));
            pageView.transform.Find("TopPanel/PlayBtn").GetComponent<Button>().onClick.Invoke();
            EngineLoop.RunFor(1f);
            AppDomain.CurrentDomain.SetData("state", PPTStateManager.Instance.CurState.ToString());
        }

        // The Recent tab's file rows, in the order the tab shows them.
        private static Button[] Rows()
        {
            return Dlg("DlgRecentFileView").GetComponentsInChildren<Button>().Where(b => b.transform.Find("MoreBtn") != null).ToArray();
        }

        private static string Name(Button row)
        {
            return row.transform.Find("Name").GetComponent<Text>().text;
        }

        // A row's more button, then the entry of its menu that has that text.
        private static void RowMenu(Button row, string entry)
        {
            row.transform.Find("MoreBtn").GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
            Dlg("DlgFileItemOperate").GetComponentsInChildren<Button>().First(b => b.transform.Find("Text")?.GetComponent<Text>().text == entry).onClick.Invoke();
            EngineLoop.Frame();
        }

        // The one-page file pinned from its row's menu, then unpinned from its row in the pinned group, which comes
        // first.
        private static void PinAndUnpin()
        {
            Start();
            RowMenu(Rows().First(r => Name(r) == "deck1"), "固定至列表");
            RowMenu(Rows().First(r => Name(r) == "deck1"), "取消固定");
        }

        [Fact]
        public void TwoSavedFilesAreListedAndOpenFromTheOpenButtonAndFromTheirRowWithTheirPagesAndPlay()
        {
            string dir = Path.Combine(Path.GetTempPath(), "privizo-mobile-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
            try
            {
                AppDomain first = AppDomain.CreateDomain("mobile-save", null, AppDomain.CurrentDomain.SetupInformation);
                first.SetData("dir", dir);
                first.DoCallBack(SaveTwoFiles);

                // A file pinned and unpinned again stays among the recent files.
                AppDomain pin = AppDomain.CreateDomain("mobile-pin", null, AppDomain.CurrentDomain.SetupInformation);
                pin.DoCallBack(PinAndUnpin);

                AppDomain second = AppDomain.CreateDomain("mobile-open", null, AppDomain.CurrentDomain.SetupInformation);
                second.SetData("dir", dir);
                second.DoCallBack(OpenFromTheRecentTab);
                Assert.Equal(new[] { "deck1", "deck2" }, (string[])second.GetData("rows"));
                Assert.Equal(1, (int)second.GetData("picked"));
                Assert.Equal(2, (int)second.GetData("pages"));
                Assert.Equal("PlayState", (string)second.GetData("state"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
            }
        }
    }
}
