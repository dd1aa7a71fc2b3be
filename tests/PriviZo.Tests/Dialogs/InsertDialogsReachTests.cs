using EltaTix;
using GalroRo;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;
using static PriviZo.Tests.Dialogs.Views;

namespace PriviZo.Tests.Dialogs
{
    // The display template list and the insert bar's drop-downs and dialogs, opened with the mouse as the user opens
    // them: a mouse click at the centre of each of their controls reaches it.
    public class InsertDialogsReachTests
    {
        private const string Bar = "EditPanelMask/EditPanel/InsertMenuBar/InsertPanel/Top/";

        private static void OpenEach()
        {
            int start = Log.Count;
            MouseClick(Main.Find("EditPanelMask/EditPanel/StartMenuBar/RightContainer/BtnDisplayTemplatePanel"));
            Set("template", Unreached(Dlg("DlgDisplayTemplate")));
            UIManager.Instance.Close<DlgDisplayTemplate>();

            MouseClick(Main.Find("ToggleMenuPanel/InsertToggle"));
            MouseClick(Main.Find(Bar + "InsertShape/BtnInsertShape"));
            Set("shapes", Unreached(Dlg("DlgGeometryView")));
            UIManager.Instance.Close<DlgGeometryView>();
            MouseClick(Main.Find(Bar + "Insert3DChart/BtnInsert3DChart"));
            Set("charts", Unreached(Dlg("UIInsertChartPanel")));
            UIManager.Instance.Close<UIInsertChartPanel>();

            MouseClick(Main.Find(Bar + "InsertImage/BtnMoreImage"));
            Set("image", Unreached(Dlg("DlgMoreImage")));
            MouseClick(Dlg("DlgMoreImage").Find("BtnPhotoWall"));
            Set("wall", Unreached(Dlg("DlgSelectPhotoWall")));
            Set("errors", Faults(start));
        }

        [Fact]
        public void EachControlOfTheInsertBarsDialogsTakesTheMouse()
        {
            Run(OpenEach, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(new string[0], (string[])domain.GetData("template"));
                Assert.Equal(new string[0], (string[])domain.GetData("shapes"));
                Assert.Equal(new string[0], (string[])domain.GetData("charts"));
                Assert.Equal(new string[0], (string[])domain.GetData("image"));
                Assert.Equal(new string[0], (string[])domain.GetData("wall"));
            });
        }
    }
}
