using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D;
using PriviZo.Form;
using PriviZo.PPTPage;
using PriviZo.Tests.Editor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Hyperlink
{
    // A link on a character of a table cell in a started editor: the mouse resting on the character shows its tip,
    // and in play a click on it follows the link.
    public class CharHyperlinkTests
    {
        private static void MouseTo(Vector2 at)
        {
            Input.mousePosition = at;
            EngineLoop.Frame();
        }

        // The middle of the cell's typed character on the screen.
        private static Vector2 OnChar(ItemFormComp form, int column, int row)
        {
            Transform text = form.VerticalContentList[column - 1].FormItemList[row - 1].itemFormCell.itemText.Root.transform;
            return Camera.main.WorldToScreenPoint(text.TransformPoint(text.GetComponent<MeshFilter>().mesh.bounds.center));
        }

        private static CharInfo Char(ItemFormComp form, int column, int row)
        {
            return form.VerticalContentDataList[column - 1].FormCellDataList[row - 1].CellFillStr.Text.ParagraphInfo[0].charInfos[0];
        }

        internal static string Tip()
        {
            Transform tip = Dialogs.Views.Dlg("DlgHyperlinkShowTip");
            return tip == null ? null : tip.Find("Panel/Tip").GetComponent<Text>().text;
        }

        // A table's cell typed "A", its text selected (Ctrl+A) and linked in the hyperlink dialog, whose fields take
        // what is typed there (the cell does not); "B" typed into the cell below, and a row put in below it from the
        // table bar. The mouse rests on each; then in play each is clicked, the linked one first, and the new row's.
        private static void LinkACellsCharacterHoverAndClickIt()
        {
            int start = Log.Count;
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertTable/BtnInsertTable"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content").GetChild(1 + 2 * 10 + 1));
            var form = (ItemFormComp)page.ListItems.Last();
            EngineLoop.RunFor(1f);
            // In the corner cell, Shift+Left selects the typed "Map" (the cell selection stays that cell); Ctrl+K links it.
            FormatBarTests.TypeIntoCell(form, 1, 1, "Map Room");
            for (int i = 0; i < 5; i++)
                Keys(KeyCode.LeftArrow);
            for (int i = 0; i < 3; i++)
                Keys(KeyCode.LeftShift, KeyCode.LeftArrow);
            Keys(KeyCode.LeftControl, KeyCode.K);
            MouseClick(Dialogs.Views.Dlg("DlgHyperlinkMain").Find("UrlInput"));
            Input.TypeText("http://127.0.0.1/map");
            EngineLoop.Frame();
            MouseClick(Dialogs.Views.Dlg("DlgHyperlinkMain").Find("BtnConfirm"));
            Set("edge", new string(form.VerticalContentDataList[0].FormCellDataList[0].CellFillStr.Text.ParagraphInfo[0].charInfos.Select(c => c.hasHyperlink ? c.charStr : '_').ToArray()));
            FormatBarTests.TypeIntoCell(form, 2, 1, "A");
            Keys(KeyCode.LeftControl, KeyCode.A);
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertHyperlink/BtnInsertHyperlink"));
            Transform link = Dialogs.Views.Dlg("DlgHyperlinkMain");
            MouseClick(link.Find("UrlInput"));
            Input.TypeText("http://127.0.0.1/lesson");
            MouseClick(link.Find("TipInput"));
            Input.TypeText("the lesson");
            EngineLoop.RunFor(0.2f);
            MouseClick(link.Find("BtnConfirm"));
            Set("cell", ParagraphHelper.GetText(form.VerticalContentList[1].FormItemList[0].itemFormCell.itemText.ParagraphInfo));
            FormatBarTests.TypeIntoCell(form, 2, 2, "B");
            // A row below it from the table bar.
            MouseClick(UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("ToggleMenuPanel/FormatToggle"));
            MouseClick(ChartEditTests.Bar("FormFormatMenuBar").transform.Find("BtnInsertRowDown"));
            Set("rows", form.FormRowCount);
            // Shift+Left grows the selection to the typed cell's left neighbour and ends the typing: neither takes
            // later keys, and Ctrl+K throws nothing.
            Keys(KeyCode.LeftShift, KeyCode.LeftArrow);
            Input.TypeText("Z");
            Keys(KeyCode.LeftControl, KeyCode.K);
            Set("grown", string.Join("|", form.VerticalContentDataList.Select(c => ParagraphHelper.GetText(c.FormCellDataList[1].CellFillStr.Text.ParagraphInfo))) + " " + Log.Skip(start).Count(l => l.Contains("Exception")));
            Vector2 onA = OnChar(form, 2, 1);
            Vector2 onB = OnChar(form, 2, 2);
            Keys(KeyCode.Escape);
            ContextMenuTests.Press(0, new Vector2(1615f, 35f));
            Set("linked", Char(form, 2, 1).hasHyperlink + " " + Char(form, 2, 2).hasHyperlink);

            MouseTo(onA);
            EngineLoop.RunFor(1.2f);
            Set("tipOnA", Tip());
            MouseTo(new Vector2(1615f, 35f));
            MouseTo(onB);
            EngineLoop.RunFor(1.2f);
            Set("tipOnB", Tip());

            MouseClick(UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("Titlebar/BtnMenuPanel/BtnPlay"));
            EngineLoop.RunFor(1f);
            // In play the stage is seen anew.
            onA = OnChar(form, 2, 1);
            onB = OnChar(form, 2, 2);
            ContextMenuTests.Press(0, onA);
            Set("clicked", Char(form, 2, 1).hyperlinkInfo.isClicked);
            Set("moved", (OnChar(form, 2, 1) - onA).magnitude);
            // No click on a cell, linked or not, or on the new row's, turns the page (here to the show's end).
            string tail = PlayControl.Instance.IsTailPage.ToString();
            ContextMenuTests.Press(0, onB);
            tail += " " + PlayControl.Instance.IsTailPage;
            ContextMenuTests.Press(0, OnChar(form, 2, 3));
            Set("tail", tail + " " + PlayControl.Instance.IsTailPage);
            Set("followed", Log.Skip(start).Count(l => l.Contains("开始执行网址超链接")));
        }

        [Fact]
        public void TheMouseOnALinkedCellCharacterShowsItsTipAndInPlayAClickFollowsItOnAnUnlinkedOneNeither()
        {
            Run(LinkACellsCharacterHoverAndClickIt, domain =>
            {
                Assert.Equal("Map_____", (string)domain.GetData("edge"));
                Assert.Equal("A", (string)domain.GetData("cell"));
                Assert.Equal("True False", (string)domain.GetData("linked"));
                Assert.Equal("the lesson\n按住Crtl并单击可访问链接", (string)domain.GetData("tipOnA"));
                Assert.Null((string)domain.GetData("tipOnB"));
                Assert.Equal(4, (int)domain.GetData("rows"));
                Assert.Equal("|B 0", (string)domain.GetData("grown"));
                Assert.True((bool)domain.GetData("clicked"));
                Assert.True((float)domain.GetData("moved") < 0.01f);
                Assert.Equal("False False False", (string)domain.GetData("tail"));
                Assert.Equal(1, (int)domain.GetData("followed"));
            });
        }
    }
}
