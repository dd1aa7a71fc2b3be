using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using _3DPPT_IMAGE;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using PriviZo.Tests.Images;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using SColor = System.Drawing.Color;

namespace PriviZo.Tests.Animation
{
    public class ActionTabTests
    {
        // An image on the current page, with an action of the template (FileManager's own call: no view adds one).
        internal static BaseInstance ImageWithAction(FileInstance file, ActionTypeID template, out ActionData action)
        {
            string png = ImageFiles.Write(Path.Combine(ImageFiles.NewDir("action"), "a.png"), 40, 30, SColor.Red, SColor.Blue, ImageFormat.Png);
            var item = new ItemImageComp(new ItemDataImage { AbsolutePath = png, Width = 200, Height = 150, Frameid = "" });
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            action = FileManager.Instance.AddAction(file, file.CurrentPage, new List<BaseInstance> { item }, template)[0];
            EngineLoop.Frame();
            EngineLoop.Frame();
            return item;
        }

        // The Action tab lists the page's action with its number, the item shows its number label, and the
        // effect options of the selected item's action change the action's options.
        private static void EditAnActionsEffect()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            ActionData action;
            BaseInstance item = ImageWithAction(file, ActionTypeID.ActionEffect_FlyText3D, out action);
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            main.transform.Find("ToggleMenuPanel/ActionToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            Transform bar = main.transform.Find("EditPanelMask/EditPanel/AnimationMenuBar");
            Set("bar", bar.gameObject.activeInHierarchy);
            Set("rows", bar.Find("ActionList/Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .Select(t => t.Find("Number").GetComponent<Text>().text).ToArray());
            Set("label", GameObject.Find(item.Data.Id).GetComponentsInChildren<Text>().Select(t => t.text).ToArray());

            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            EngineLoop.Frame();
            Click(bar.Find("BtnActionEffectSelection"));
            var dlg = UIManager.Instance.GetExistDlg<DlgActionEffectSelection>();
            Set("groups", dlg.transform.Find("Container").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray());
            MouseClick(dlg.transform.Find("Container/Direction/Items/Up"));
            Set("axis", ((ActionEffectParam)action.baseParam).rotateAxis);
            Set("closed", UIManager.Instance.GetExistDlg<DlgActionEffectSelection>() == null);

            // Its row picked, then on the third page a picture's fly-in row (no options): the button follows that row.
            Transform rows = bar.Find("ActionList/Viewport/Content");
            MouseClick(main.transform.Find("ToggleMenuPanel/ActionToggle"));
            MouseClick(rows.Cast<Transform>().First(t => t.gameObject.activeSelf));
            FileManager.Instance.CreateBlankPage(file);
            FileManager.Instance.CreateBlankPage(file);
            EngineLoop.Frames(3);
            MouseClick(main.transform.Find("OptionPanel/Left/LeftContainer/PageViewList/Scroll View/Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).ElementAt(2));
            ImageWithAction(file, ActionTypeID.ActionItem_FlyIn, out action);
            MouseClick(rows.Cast<Transform>().First(t => t.gameObject.activeSelf));
            Set("otherPage", file.CurrentPageIndex + " " + bar.Find("BtnActionEffectSelection").GetComponent<Button>().interactable);
        }

        [Fact]
        public void TheActionTabListsThePagesActionsAndItsEffectOptionsChangeTheSelectedAction()
        {
            Run(EditAnActionsEffect, domain =>
            {
                Assert.True((bool)domain.GetData("bar"));
                Assert.Equal(new[] { "1" }, (string[])domain.GetData("rows"));
                Assert.Equal(new[] { "1" }, (string[])domain.GetData("label"));
                // A 2D item's fly-in options: no entry point nor per-character run (those are a text's).
                Assert.Equal(new[] { "Direction", "Strength", "Rotation" }, (string[])domain.GetData("groups"));
                Assert.Equal(ActionRotateAxis.UpAxis, (ActionRotateAxis)domain.GetData("axis"));
                Assert.True((bool)domain.GetData("closed"));
                Assert.Equal("2 False", (string)domain.GetData("otherPage"));
            });
        }

        // A play and Escape back to editing, then an action added to a picture: the picture shows one number label.
        private static void PlayThenAddAnAction()
        {
            MouseClick(UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("Titlebar/BtnMenuPanel/BtnPlay"));
            Keys(KeyCode.Escape);
            Set("state", State());
            ActionData action;
            BaseInstance item = ImageWithAction(FileManager.Instance.CurrentFile, ActionTypeID.ActionItem_FlyIn, out action);
            Set("label", GameObject.Find(item.Data.Id).GetComponentsInChildren<Text>().Select(t => t.text).ToArray());
        }

        [Fact]
        public void AnActionAddedAfterAPlayGivesItsItemOneNumberLabel()
        {
            Run(PlayThenAddAnAction, domain =>
            {
                Assert.Equal("STATE_EDIT 0", (string)domain.GetData("state"));
                Assert.Equal(new[] { "1" }, (string[])domain.GetData("label"));
            });
        }

        private static string InHome(string name)
        {
            return Path.Combine(System.Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), name);
        }

        // The first start: a picture with an enter action (fly-in) and a typed 3D text with an emphasis (enlarge)
        // and an exit action (fade-out), added by FileManager's own call, then saved with the title bar's save button.
        private static void MakeActionsAndSave()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            ActionData action;
            ImageWithAction(file, ActionTypeID.ActionItem_FlyIn, out action);
            MouseClick(main.transform.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(main.transform.Find("EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/InsertText/BtnInsertText"));
            Input.TypeText("Hi");
            EngineLoop.RunFor(0.2f);
            Text3DInputUtility.Instance.DeactivateInput();
            var text = new List<BaseInstance> { file.CurrentPage.ListItems.Last() };
            FileManager.Instance.AddAction(file, file.CurrentPage, text, ActionTypeID.Action_Item_EnlargeShrink);
            FileManager.Instance.AddAction(file, file.CurrentPage, text, ActionTypeID.ActionItem_FadeOut);
            PickFile(InHome("actions.3dpx"));
            MouseClick(main.transform.Find("Titlebar/BtnMenuPanel/BtnSavePanel/BtnSave"));
            Set("saved", RunUntil(() => !FileManager.Instance.GetFileIsDirty(file)));
        }

        private static string Shown(PageInstance page)
        {
            return string.Join(" ", page.ListItems.Select(item => item.Root.activeSelf));
        }

        // The second start opens it from the title bar: the Action tab's rows (name, icon, the effect options a
        // picked row's template offers), then play mode, stepped with the space key.
        private static void OpenListAndPlayTheActions()
        {
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            PickFile(InHome("actions.3dpx"));
            MouseClick(main.transform.Find("Titlebar/BtnMenuPanel/BtnOpen"));
            FileInstance file = null;
            RunUntil(() => (file = FileManager.Instance.GetFile(InHome("actions.3dpx"))) != null && !FileOpeningCache.Instance.Contains(InHome("actions.3dpx")));
            MouseClick(main.transform.Find("ToggleMenuPanel/ActionToggle"));
            Transform bar = main.transform.Find("EditPanelMask/EditPanel/AnimationMenuBar");
            var rows = new List<string>();
            foreach (Transform row in bar.Find("ActionList/Viewport/Content").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList())
            {
                MouseClick(row);
                MouseClick(bar.Find("BtnActionEffectSelection"));
                var dlg = UIManager.Instance.GetExistDlg<DlgActionEffectSelection>();
                rows.Add(row.Find("Name").GetComponent<Text>().text + " " + row.Find("Image").GetComponent<Image>().sprite?.name + " "
                    + (dlg == null ? "-" : string.Join(",", dlg.transform.Find("Container").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name))));
            }
            Set("rows", rows.ToArray());

            var played = new List<string>();
            ActionModuleEvent.OnReadPlayActionEvent.AddListener(a => played.Add(a.actionTemplateId));
            MouseClick(main.transform.Find("Titlebar/BtnMenuPanel/BtnPlay"));
            var shown = new List<string> { Shown(file.CurrentPage) };
            for (int i = 0; i < 3; i++)
            {
                Keys(KeyCode.Space);
                EngineLoop.RunFor(0.5f);
                shown.Add(Shown(file.CurrentPage));
            }
            Set("played", played.ToArray());
            Set("shown", shown.ToArray());
        }

        [Fact]
        public void ADocumentsEnterEmphasisAndExitActionsAreListedWithTheirTemplatesAndPlayInANewStart()
        {
            string home = TempPath("home");
            Directory.CreateDirectory(home);
            Run(MakeActionsAndSave, domain => Assert.True((bool)domain.GetData("saved")), home);
            Run(OpenListAndPlayTheActions, domain =>
            {
                // The templates of the fly-in, enlarge and fade-out have no effect options: the button does nothing.
                Assert.Equal(new[] { "飞入 Action_Item_FlyIn -", "放大缩小 Action_Item_EnlargeShrink -", "淡出 Action_Item_FadeOut -" },
                    (string[])domain.GetData("rows"));
                Assert.Equal(new[] { "ActionFlyIn", "ActionEnlargeIn", "ActionFadeOut" }, (string[])domain.GetData("played"));
                // The picture enters on the first step (hidden before it), the text leaves on the last.
                Assert.Equal(new[] { "False True", "True True", "True True", "True False" }, (string[])domain.GetData("shown"));
            }, home);
        }

        private static string State()
        {
            return PPTStateManager.Instance.CurState + " " + FileManager.Instance.CurrentFile.CurrentPageIndex;
        }

        // The start bar's more-play menu from the current (second) page, the play item menu on a selected item,
        // Escape, then more-play from the first page; nothing logs an exception on the way.
        private static void PlayFromTheMorePlayMenu()
        {
            FileInstance file = FileManager.Instance.CurrentFile;
            FileManager.Instance.CreateBlankPage(file);
            FileManager.Instance.SwitchCurrentPage(file, 1);
            ActionData action;
            BaseInstance item = ImageWithAction(file, ActionTypeID.ActionItem_FlyIn, out action);
            int logged = Log.Count;
            Transform morePlay = UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("EditPanelMask/EditPanel/StartMenuBar/LeftContainer/EditCommonPanel/BtnPlayPanel/BtnMorePlay");
            var states = new List<string>();
            foreach (string button in new[] { "BtnNowOnPlay", "BtnBeginPlay" })
            {
                Click(morePlay);
                MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgMorePlay")).transform.Find("container/items/" + button));
                states.Add(State());
                DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
                EngineLoop.Frame();
                DlgBase menu = UIManager.Instance.GetExistDlg(EditorType("DlgPlayItemMenu"));
                if (menu != null)
                {
                    MouseClick(menu.transform.Find("Container/BtnOpen"));
                    states.Add("menu " + (UIManager.Instance.GetExistDlg(EditorType("DlgNoFocusContextMenu")) != null));
                }
                Keys(KeyCode.Escape);
                states.Add(State());
            }
            Set("states", states.ToArray());
            Set("exceptions", Log.Skip(logged).Where(l => Regex.IsMatch(l, @"^[\w.]+Exception: |Invoke Delegate Error")).ToArray());
        }

        [Fact]
        public void MorePlayStartsFromTheCurrentOrFirstPageAndThePlayItemMenuOpensOnASelectedItem()
        {
            Run(PlayFromTheMorePlayMenu, domain =>
            {
                Assert.Equal(new[] { "PlayState 1", "menu True", "STATE_EDIT 1", "PlayState 0", "menu True", "STATE_EDIT 0" },
                    (string[])domain.GetData("states"));
                Assert.Empty((string[])domain.GetData("exceptions"));
            });
        }
    }
}
