using System.Collections.Generic;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.Tests.Animation;
using PriviZo.Tests.Document;
using PriviZo.Tests.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // Small dialogs opened the program's way in a started editor: the mouse reaches every control of each.
    public class SmallDialogsReachTests
    {
        private const string DeckVariable = "PRIVIZO_TEST_REACH_DECK";

        private static readonly List<string> s_Unreached = new List<string>();

        // The shown dialog's controls that the mouse does not reach, or that it is not shown.
        private static void Check(string type)
        {
            Transform dlg = Dlg(type);
            s_Unreached.AddRange(dlg == null ? new[] { type + " not shown" } : Unreached(dlg).Select(miss => type + ": " + miss));
        }

        // The only open file's tab.
        private static Transform FileTab()
        {
            return Main.Find("Titlebar/FilesPanel/FileTabList").Cast<Transform>().Single(t => t.gameObject.activeSelf);
        }

        // The logo menu's dialogs (and the menu with no file open), the save menu, a file's mark and a dirty file's close.
        private static void TitleBarDialogs()
        {
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnAboutUs").transform);
            Check("DlgAboutUs");
            MouseClick(Dlg("DlgAboutUs").Find("Background/BtnClose"));
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            Click(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnContractUs").transform);
            Check("DlgContractUs");
            MouseClick(Dlg("DlgContractUs").Find("Panel/BtnClose"));
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Dlg("Dlg3DPPTSetting").FindDeepChildComponent<Button>("BtnPublicSetup").transform);
            Set("tip", Dlg("DlgPublicSetup").FindDeepChild("Tips").gameObject.activeInHierarchy);
            MouseClick(Dlg("DlgPublicSetup").FindDeepChild("BtnClose"));

            // The only file closed, the logo menu opens and shows its save buttons disabled.
            int start = Log.Count;
            MouseClick(FileTab().Find("BtnClose"));
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            Check("Dlg3DPPTSetting");
            Set("missing", Log.Skip(start).Where(l => l.Contains("LoadAsset failed")).ToArray());
            MouseClick(Main.Find("Titlebar/LogoPanel"));
            MouseClick(Main.Find("Titlebar/FilesPanel/BtnAddPanel/BtnAddFile"));

            MouseClick(Main.Find("Titlebar/BtnMenuPanel/BtnSavePanel/BtnSaveMore"));
            Check("DlgSaveMenu");
            ContextMenu(MenuItem("MenuItemMarkFile", FileManager.Instance.CurrentFile, new Vector2(300, -40)));
            MouseClick(MenuRow(0));
            Check("DlgFileMark");
            CreatePage(StartMenuBar());
            Click(FileTab().Find("BtnClose"));
            Check("DlgAlertBox");
            Set("unreached", s_Unreached.ToArray());
        }

        [Fact]
        public void TheTitleBarsDialogsAreReachedByTheMouse()
        {
            Run(TitleBarDialogs, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("unreached"));
                // The backup interval's tip waits for a bad value; the menu's disabled icons are in its view.
                Assert.False((bool)domain.GetData("tip"));
                Assert.Equal(new string[0], (string[])domain.GetData("missing"));
            });
        }

        // A picture's action effect options, a .pptx's import report (tip, detail, upload), the note panel, narrow and
        // full, and the confirmation of deleting all notes.
        private static void EditingDialogs()
        {
            ActionData action;
            BaseInstance item = ActionTabTests.ImageWithAction(FileManager.Instance.CurrentFile, ActionTypeID.ActionEffect_FlyText3D, out action);
            DependencyInjection.Container.Resolve<SylaTec.ItemSelection>().Select(new List<BaseInstance> { item });
            EngineLoop.Frame();
            MouseClick(Main.Find("ToggleMenuPanel/ActionToggle"));
            MouseClick(Main.Find("EditPanelMask/EditPanel/AnimationMenuBar/BtnActionEffectSelection"));
            Check("DlgActionEffectSelection");
            MouseClick(Dlg("DlgActionEffectSelection").Find("BtnActionEffectSelection(Clone)"));

            OpenFile.Open(System.Environment.GetEnvironmentVariable(DeckVariable));
            RunUntil(() => Dlg("DlgParseReportTip") != null);
            Check("DlgParseReportTip");
            MouseClick(Dlg("DlgParseReportTip").Find("ViewBtn"));
            Check("DlgParseReportDetail");
            MouseClick(Dlg("DlgParseReportDetail").Find("BG/BG/UploadBtn"));
            Check("DlgUploadPPT");
            MouseClick(Dlg("DlgUploadPPT").Find("BG/BG/OperatePanel/CancelBtn"));
            MouseClick(Dlg("DlgParseReportDetail").Find("BG/BG/CancelBtn"));

            // A note longer than the panel: the narrow panel's arrows and both scroll bars show.
            Transform bottom = Main.Find("BottomPanel");
            MouseClick(bottom.Find("Note_Hide/BtnNote"));
            MouseClick(Dlg("NotePanelView").Find("DlgNotePanel/ScrollView/ViewPort/InputArea/Text Area"));
            Input.TypeText(string.Join("\r", Enumerable.Range(1, 20)));
            EngineLoop.RunFor(0.5f);
            MouseClick(Dlg("NotePanelView").Find("DlgNotePanel/BtnMin"));
            Check("NotePanelView");
            MouseClick(Dlg("NotePanelView").Find("DlgNoteNarrowPanel/BtnMax"));
            Check("NotePanelView");
            MouseClick(bottom.Find("Note_Light/BtnArrow"));
            s_Unreached.AddRange(Unreached(bottom));
            MouseClick(bottom.Find("NoteMenuPanel/DeleteAllNote"));
            Check("DlgPopupWindowView");
            Set("unreached", s_Unreached.ToArray());
        }

        [Fact]
        public void TheActionEffectReportAndNoteDialogsAreReachedByTheMouse()
        {
            // The deck is written here, before a started editor's domain loads the document library (see ReportDialogsTests).
            string path = DocumentTests.TempPath("reach.pptx");
            PptxDeck.Write(path);
            System.Environment.SetEnvironmentVariable(DeckVariable, path);
            Run(EditingDialogs, domain => Assert.Equal(new string[0], (string[])domain.GetData("unreached")));
        }
    }
}
