using System.Linq;
using EltaTix;
using GalroRo;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.Hyperlink;
using PriviZo.PPTPage;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class CellLinkTests
    {
        // A table from the insert bar's size grid, "Map" typed into a cell pressed into edit and all of it selected with Ctrl+A;
        // Ctrl+K opens the hyperlink dialog, the address is typed into its field and confirmed.
        private static void LinkATypedCell()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertTable/BtnInsertTable"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content").GetChild(1 + 2 * 10 + 1));
            var form = (ItemFormComp)page.ListItems.Last();
            ItemText cell = form.VerticalContentList[1].FormItemList[0].itemFormCell.itemText;
            EngineLoop.RunFor(1f);
            Vector2 onCell = Camera.main.WorldToScreenPoint(cell.Root.transform.position);
            ContextMenuTests.Press(0, onCell);
            ContextMenuTests.Press(0, onCell);
            Input.TypeText("Map");
            EngineLoop.RunFor(0.2f);
            Keys(KeyCode.LeftControl, KeyCode.A);
            Keys(KeyCode.LeftControl, KeyCode.K);
            Transform link = Dialogs.Views.Dlg("DlgHyperlinkMain");
            MouseClick(link.Find("UrlInput"));
            Input.TypeText("http://127.0.0.1/map");
            EngineLoop.RunFor(0.2f);
            MouseClick(link.Find("BtnConfirm"));
            Set("cell", ParagraphHelper.GetText(cell.ParagraphInfo));
            Set("links", cell.ParagraphInfo.SelectMany(p => p.charInfos)
                .Select(c => c.hyperlinkInfo.hasHyperlink ? ((IHyperlinkOpenURLData)c.hyperlinkInfo.hyperlinkData).Url : null).ToArray());
        }

        [Fact]
        public void AnAddressTypedIntoTheHyperlinkDialogGoesOnlyThereAndLinksTheWholeSelectedCellText()
        {
            Run(LinkATypedCell, domain =>
            {
                Assert.Equal("Map", (string)domain.GetData("cell"));
                Assert.Equal(Enumerable.Repeat("http://127.0.0.1/map", 3).ToArray(), (string[])domain.GetData("links"));
            });
        }
    }
}
