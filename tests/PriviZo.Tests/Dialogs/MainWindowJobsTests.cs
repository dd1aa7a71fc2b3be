using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // Jobs of the main window's own views in a started editor: a display template from the start bar, the settings
    // (backup interval, download folder, OK and Apply), and a file tab's close button.
    public class MainWindowJobsTests
    {
        // The file's tab: the tabs stand in the files' order.
        private static Transform Tab(FileInstance file)
        {
            return Main.Find("Titlebar/FilesPanel/FileTabList").Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .ElementAt(FileManager.Instance.GetFileIndex(file));
        }

        private static void TemplateBackupIntervalAndTabs()
        {
            int start = Log.Count;
            FileInstance file = FileManager.Instance.CurrentFile;

            // The start bar's display template button: the template clicked is applied to the current page.
            Click(Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/BtnDisplayTemplatePanel"));
            Transform group = Dlg("DlgDisplayTemplate").FindDeepChild("ItemGroup", true);
            Set("templates", group.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray());
            Click(group.Find("Stand"));
            Set("template", file.CurrentPage.DisplayTemplateId + " " + (Dlg("DlgDisplayTemplate") == null));

            // The settings, clicked with the mouse: the backup interval typed (its letters refused), the downloads tab, a
            // folder picked, then OK; opened again, an option changed and applied.
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnPublicSetup").transform);
            Transform setup = Dlg("DlgPublicSetup");
            MouseClick(setup.FindDeepChild("InputFieldBackTime"));
            Input.TypeText("1abc5");
            EngineLoop.RunFor(1.5f);
            Set("typed", setup.FindDeepChildComponent<InputField>("InputFieldBackTime").text);
            MouseClick(setup.FindDeepChild("DownloadSetup"));
            Set("tab", setup.FindDeepChildComponent<Toggle>("DownloadSetup").isOn);
            string folder = System.IO.Directory.CreateDirectory(TempPath("downloads")).FullName;
            PickFolder(folder);
            MouseClick(setup.FindDeepChild("BtnChangeDir"));
            MouseClick(setup.FindDeepChild("BtnOk"));
            PublicSettingModel model = PublicSettingManager.Instance.PublicSettingModel;
            // The dialog ends the folder with a backslash, as on Windows.
            Set("ok", model.autoBackupConfig.autoBackupTimeInterval + " " + (model.downloadDirectory.TrimEnd('\\') == folder) + " " + (Dlg("DlgPublicSetup") == null));
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnPublicSetup").transform);
            bool bySelect = model.EnableShortcutToolBySelect;
            MouseClick(Dlg("DlgPublicSetup").FindDeepChild("STEnableBySelect"));
            MouseClick(Dlg("DlgPublicSetup").FindDeepChild("BtnApply"));
            Set("applied", model.EnableShortcutToolBySelect != bySelect && Dlg("DlgPublicSetup") == null);

            // A new, clean file closes from its tab at once; the first, dirty one asks first.
            FileManager.Instance.Create(true);
            EngineLoop.Frame();
            FileInstance clean = FileManager.Instance.CurrentFile;
            Click(Tab(clean).Find("BtnClose"));
            EngineLoop.Frame();
            Set("cleanClosed", FileManager.Instance.GetFileIndex(clean) < 0 && Dlg("DlgAlertBox") == null);
            Click(Main.Find("EditPanelMask/EditPanel/StartMenuBar/LeftContainer/EditCommonPanel/BtnCreatePanel/BtnCreate"));
            Set("dirty", FileManager.Instance.CurrentFile == file && FileManager.Instance.GetFileIsDirty(file));
            Click(Tab(file).Find("BtnClose"));
            Set("dirtyAsked", Dlg("DlgAlertBox") != null && FileManager.Instance.GetFileIndex(file) >= 0);
            MouseClick(Dlg("DlgAlertBox").Find("Buttons/BtnRight"));
            Set("errors", Faults(start));
        }

        [Fact]
        public void ADisplayTemplateTheBackupIntervalAndAFileTabsCloseDoTheirJobs()
        {
            Run(TemplateBackupIntervalAndTabs, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(new[] { "Easel", "Stand" }, (string[])domain.GetData("templates"));
                Assert.Equal("Stand True", (string)domain.GetData("template"));
                Assert.Equal("15", (string)domain.GetData("typed"));
                Assert.True((bool)domain.GetData("tab"));
                Assert.Equal("900 True True", (string)domain.GetData("ok"));
                Assert.True((bool)domain.GetData("applied"));
                Assert.True((bool)domain.GetData("cleanClosed"));
                Assert.True((bool)domain.GetData("dirty"));
                Assert.True((bool)domain.GetData("dirtyAsked"));
            });
        }
    }
}
