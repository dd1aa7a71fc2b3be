using System.Linq;
using EltaTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // The scene theme chooser and the page background panel as the start bar's button and the page's menu open them
    // in a started editor, used by the mouse.
    public class SceneDialogsTests
    {
        private static string[] Themes(Transform chooser)
        {
            return chooser.Find("Scroll View/Viewport/Content").Cast<Transform>().Where(i => i.gameObject.activeSelf)
                .Select(i => i.Find("Title").GetComponent<Text>().text).ToArray();
        }

        private static void OpenTheChoosers()
        {
            // Once the start's theme has loaded.
            EngineLoop.RunUntil(() => !SylaTec.PPTSceneController.Instance.IsSceneLoading, 30f);
            int start = Log.Count;
            MouseClick(Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/EditBackgroundPanel"));
            EngineLoop.Frame();
            Set("themes", Themes(Dlg("DlgScenePreview")));
            MouseClick(Dlg("DlgScenePreview").Find("Top/Close"));
            Set("closed", Dlg("DlgScenePreview") == null);

            // The page menu's background row opens the background panel, whose button opens the chooser again.
            RightClickEmptySpace();
            MouseClick(MenuRow(5));
            Set("panel", Dlg("DlgBackgroundChange") != null);
            // Its second background, applied to all pages: each page takes the theme's second track.
            Transform rows = Dlg("DlgBackgroundChange").Find("Container/Scroll View/Viewport/Content");
            EngineLoop.Frame();
            Set("backgrounds", rows.Cast<Transform>().Count(r => r.gameObject.activeSelf));
            MouseClick(rows.Cast<Transform>().Where(r => r.gameObject.activeSelf).ElementAt(1).Find("Apply/BtnApplyAll"));
            Set("track", GalroRo.FileManager.Instance.CurrentFile.CurrentPage.TrackIndex);
            MouseClick(Dlg("DlgBackgroundChange").Find("Container/Bottom/More"));
            EngineLoop.Frame();
            Set("themesAgain", Themes(Dlg("DlgScenePreview")));
            MouseClick(Dlg("DlgScenePreview").Find("Top/Close"));
            Set("applied", new[] { ApplyTheme("Lagoon"), ApplyTheme("Harbour") });
            Set("errors", Log.Skip(start).Where(l => l.Contains("Exception") || l.Contains("view for DlgScenePreview") || l.Contains("view for DlgBackgroundChange") || l.Contains("背景加载失败")).ToArray());
        }

        // Picks the theme in the chooser the start bar's scene button opens and applies it: whether Apply was
        // shown, and whether the file's theme is then the theme's scene.
        private static string ApplyTheme(string name)
        {
            MouseClick(Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/EditBackgroundPanel"));
            EngineLoop.Frame();
            Transform item = Dlg("DlgScenePreview").Find("Scroll View/Viewport/Content").Cast<Transform>()
                .First(i => i.gameObject.activeSelf && i.Find("Title").GetComponent<Text>().text == name);
            MouseClick(item);
            Transform apply = Dlg("DlgScenePreview").Find("Bottom/ApplyBtn");
            bool shown = apply.gameObject.activeSelf && apply.GetComponent<Button>().interactable;
            MouseClick(apply);
            RunUntil(() => !SylaTec.PPTSceneController.Instance.IsSceneLoading && Dlg("DlgScenePreview") == null);
            var scene = PriviZo.PPTSceneModule.PPTSceneManager.Instance.GetSceneByDataFolder(name);
            return shown + " " + (GalroRo.FileManager.Instance.CurrentFile.SceneThemeId == scene.SceneID && scene.SceneID != null);
        }

        [Fact]
        public void TheStartBarsSceneButtonAndThePageMenusBackgroundRowOpenTheSceneChooserThatSwitchesTheThemeAndThePanelAppliesABackground()
        {
            Run(OpenTheChoosers, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(new[] { "Harbour", "Lagoon" }, (string[])domain.GetData("themes"));
                Assert.True((bool)domain.GetData("closed"));
                Assert.True((bool)domain.GetData("panel"));
                Assert.Equal(2, (int)domain.GetData("backgrounds"));
                Assert.Equal(1, (int)domain.GetData("track"));
                Assert.Equal(new[] { "Harbour", "Lagoon" }, (string[])domain.GetData("themesAgain"));
                Assert.Equal(new[] { "True True", "True True" }, (string[])domain.GetData("applied"));
            });
        }
    }
}
