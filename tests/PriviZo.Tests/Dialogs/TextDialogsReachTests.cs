using System.Linq;
using EltaTix;
using PriviZo.Tests.Editor;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Dialogs.Views;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Dialogs
{
    // The text bars' drop dialogs, the text background panel and the more-play menu, each opened as its opener opens
    // it with a text selected: the mouse reaches each of their controls.
    public class TextDialogsReachTests
    {
        private static void OpenEachWithATextSelected()
        {
            DlgMain main = UIManager.Instance.GetExistDlg<DlgMain>();
            TextFormatTests.TypedAndSelectedText(main, "Hello");
            var openers = new[] { ("BtnMoreText", "DlgMoreText"), ("SelectColor", "DlgColorEdit"), ("BtnParagraph", "DlgParagraph"),
                ("BtnWordArt", "DlgWordArt"), (null, "DlgTextBackground"), ("BtnMorePlay", "DlgMorePlay") };
            Set("missed", openers.SelectMany(opener =>
            {
                if (opener.Item1 == "BtnMorePlay")
                    Click(Main.Find("EditPanelMask/EditPanel/StartMenuBar/LeftContainer/EditCommonPanel/BtnPlayPanel/BtnMorePlay"));
                else if (opener.Item1 != null)
                    Click(TextFormatTests.Format(main, opener.Item1));
                else
                    UIManager.Instance.Open(EditorType(opener.Item2));
                EngineLoop.Frame();
                string[] missed = Dlg(opener.Item2) == null ? new[] { opener.Item2 + " not shown" } : Unreached(Dlg(opener.Item2));
                UIManager.Instance.Close(UIManager.Instance.GetExistDlg(EditorType(opener.Item2)));
                EngineLoop.Frame();
                return missed;
            }).ToArray());
        }

        [Fact]
        public void TheMouseReachesEachControlOfTheTextDialogs()
        {
            Run(OpenEachWithATextSelected, domain => Assert.Empty((string[])domain.GetData("missed")));
        }
    }
}
