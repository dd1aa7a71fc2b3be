using System.Collections.Generic;
using EltaTix;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // The scene preview (both its tabs), the page background panel and the transition dialog as their buttons open
    // them in a started editor: the mouse reaches each of their controls.
    public class SceneDialogsReachTests
    {
        private static void OpenThem()
        {
            // Once the start's theme has loaded.
            EngineLoop.RunUntil(() => !SylaTec.PPTSceneController.Instance.IsSceneLoading, 30f);
            var unreached = new List<string>();
            // The lists fill a frame after their dialog opens.
            MouseClick(Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/EditBackgroundPanel"));
            EngineLoop.Frame();
            unreached.AddRange(Unreached(Dlg("DlgScenePreview")));
            MouseClick(Dlg("DlgScenePreview").Find("Bottom/ImageBtn"));
            unreached.AddRange(Unreached(Dlg("DlgScenePreview")));
            MouseClick(Dlg("DlgScenePreview").Find("Top/Close"));

            RightClickEmptySpace();
            MouseClick(MenuRow(5));
            EngineLoop.Frame();
            unreached.AddRange(Unreached(Dlg("DlgBackgroundChange")));
            MouseClick(Dlg("DlgBackgroundChange").Find("Container/Title/BtnClose"));

            MouseClick(Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/BtnTransition"));
            unreached.AddRange(Unreached(Dlg("DlgTransition")));
            MouseClick(Dlg("DlgTransition").Find("Container/TitleContainer/Title/BtnClose"));
            Set("unreached", unreached.ToArray());
            Set("closed", (Dlg("DlgScenePreview") == null) + " " + (Dlg("DlgBackgroundChange") == null) + " " + (Dlg("DlgTransition") == null));
        }

        [Fact]
        public void TheScenePreviewTheBackgroundPanelAndTheTransitionDialogHaveEachControlWithinTheMousesReach()
        {
            Run(OpenThem, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("unreached"));
                Assert.Equal("True True True", (string)domain.GetData("closed"));
            });
        }
    }
}
