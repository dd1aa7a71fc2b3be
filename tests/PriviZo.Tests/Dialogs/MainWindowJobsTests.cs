using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.PPTFile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // Jobs of the main window's own views in a started editor: a display template from the start bar, the settings'
    // backup interval, and a file tab's close button.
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

            // The settings' backup interval, typed and left, then applied.
            Click(Main.Find("Titlebar/LogoPanel"));
            Click(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnPublicSetup").transform);
            InputField interval = Dlg("DlgPublicSetup").FindDeepChildComponent<InputField>("InputFieldBackTime");
            ExecuteEvents.Execute(interval.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            interval.text = "1";
            interval.text = "15";
            EventSystem.current.SetSelectedGameObject(null);
            EngineLoop.RunFor(1.5f);
            Set("typed", interval.text);
            Click(Dlg("DlgPublicSetup").FindDeepChildComponent<Button>("BtnApply").transform);
            Set("interval", PublicSettingManager.Instance.PublicSettingModel.autoBackupConfig.autoBackupTimeInterval);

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
            Click(Dlg("DlgAlertBox").Find("Buttons/BtnRight"));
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
                Assert.Equal(15 * 60, (int)domain.GetData("interval"));
                Assert.True((bool)domain.GetData("cleanClosed"));
                Assert.True((bool)domain.GetData("dirty"));
                Assert.True((bool)domain.GetData("dirtyAsked"));
            });
        }
    }
}
