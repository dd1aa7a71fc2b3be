using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using SylaTec;
using UnityEngine;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class ContextMenuTests
    {
        // A right click on the page's empty space, through the editor's input module: the editor builds
        // its menu a frame after the mouse-up, in a coroutine run by MEC's Timing.
        private static string[] RightClickEmptySpace()
        {
            Dialogs.Views.RightClickEmptySpace();
            DlgBase menu = UIManager.Instance.GetExistDlg(EditorType("DlgContextMenu"));
            if (menu == null || !menu.gameObject.activeSelf)
                return new[] { "no menu" };
            var elements = (IList)menu.GetType().GetField("elementList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(menu);
            var names = new List<string>();
            foreach (object element in elements)
            {
                FieldInfo active = element.GetType().GetField("isActive");
                names.Add(element.GetType().Name + (active != null && !(bool)active.GetValue(element) ? " (off)" : ""));
            }
            UIManager.Instance.Close(menu);
            EngineLoop.Frame();
            return names.ToArray();
        }

        private static void RightClickBeforeAndAfterACopy()
        {
            MonoBehaviour startBar = StartMenuBar();
            FileInstance file = FileManager.Instance.CurrentFile;
            Set("empty", RightClickEmptySpace());
            BaseInstance item = ExtendFile("x.txt");
            FileManager.Instance.AddItem(file, file.CurrentPage, new List<BaseInstance> { item });
            ItemSelection selection = DependencyInjection.Container.Resolve<ItemSelection>();
            selection.Select(new List<BaseInstance> { item });
            Click(startBar, "LeftContainer/EditCommonPanel/Panel/BtnCopy");
            selection.Select(new List<BaseInstance>());
            EngineLoop.Frame();
            Set("copied", RightClickEmptySpace());
        }

        [Fact]
        public void ARightClickOnEmptySpaceOpensThePageMenuWithPasteOnlyOnceSomethingIsCopied()
        {
            Run(RightClickBeforeAndAfterACopy, domain =>
            {
                Assert.Equal(new[] { "MenuItemCopyItems (off)", "MenuItemCutItems (off)", "MenuItemPasteItems (off)", "MenuItemSplitLine", "MenuItemOnTransition", "MenuItemChangeBackGround" },
                    (string[])domain.GetData("empty"));
                Assert.Equal(new[] { "MenuItemCopyItems (off)", "MenuItemCutItems (off)", "MenuItemPasteItems", "MenuItemSplitLine", "MenuItemOnTransition", "MenuItemChangeBackGround" },
                    (string[])domain.GetData("copied"));
            });
        }

        internal static void Press(int button, Vector2 at)
        {
            Input.mousePosition = at;
            EngineLoop.Frame();
            Input.SetMouseButton(button, true);
            EngineLoop.Frame();
            Input.SetMouseButton(button, false);
            EngineLoop.RunFor(0.2f);
        }

        // The item clicked and right-clicked with the mouse, the mouse then resting on its menu's row: that row's
        // child rows (with " no icon" where one lacks its icon).
        private static Transform[] ChildRows(Vector2 at, string row)
        {
            Press(0, at);
            Press(1, at);
            Input.mousePosition = RectTransformUtility.WorldToScreenPoint(null, MenuRow(row).position);
            EngineLoop.Frame();
            EngineLoop.Frame();
            return MenuRow(row).Find("ResReplacer2").Cast<Transform>().ToArray();
        }

        private static string[] Names(Transform[] rows)
        {
            return rows.Select(r => r.Find("Container/Name").GetComponent<UnityEngine.UI.Text>().text
                + (r.Find("Container/Icon").GetComponent<UnityEngine.UI.Image>().sprite == null ? " no icon" : "")).ToArray();
        }

        // A table from the insert dialog (its first cell selected): a click on its second column's lowest cell selects
        // that cell, a second one types into it; its menu's insert row shows its child rows, and a click on the
        // right-column one inserts a column beside that cell; its delete-column row, clicked on its first cell until
        // no column is left, takes the table off the page. A picture's menu shows its replace row's child row.
        private static void InsertAColumnFromATablesMenuAndOpenAPicturesReplaceRow()
        {
            int start = Log.Count;
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Click(ChartEditTests.InsertBar(), "InsertPanel/Top/InsertTable/BtnInsertTable");
            Click(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Button"));
            Click(UIManager.Instance.GetExistDlg(EditorType("DlgFormInsert")).transform.Find("Container/BtnSure"));
            EngineLoop.RunFor(1f);
            var form = (ItemFormComp)page.ListItems.Last();
            Vector2 cell = Camera.main.WorldToScreenPoint(form.VerticalContentList[1].FormItemList[2].itemFormCell.itemText.Root.transform.position);
            Press(0, cell);
            Set("cell", form.FormItemDrag.SelectedCellData.startCol + "," + form.FormItemDrag.SelectedCellData.startRow);
            Press(0, cell);
            Input.TypeText("X");
            EngineLoop.RunFor(0.2f);
            Transform[] rows = ChildRows(cell, "插入");
            Set("table", Names(rows));
            MouseClick(rows[1]);
            Set("columns", form.FormRowCount + "x" + form.FormColumnCount + " " + (Dialogs.Views.Dlg("DlgContextMenu") == null) + " "
                + string.Join("|", form.VerticalContentDataList.Select(c => PriviZo.FlyingText3D.ParagraphHelper.GetText(c.FormCellDataList[2].CellFillStr.Text.ParagraphInfo))));
            string columns = "";
            for (int i = 0; i < 4; i++)
            {
                Vector2 first = Camera.main.WorldToScreenPoint(form.VerticalContentList[0].FormItemList[0].itemFormCell.itemText.Root.transform.position);
                Press(0, first);
                Press(1, first);
                MouseClick(MenuRow("删除列"));
                EngineLoop.RunFor(1f);
                columns += form.FormColumnCount + " ";
            }
            Set("deleted", columns + page.ListItems.Contains(form));

            CreatePage(StartMenuBar());
            Set("picture", Names(ChildRows(MouseEditTests.LeftPart(MouseEditTests.InsertPicture(FileManager.Instance.CurrentFile.CurrentPage)), "替换为")));
            Set("errors", Log.Skip(start).Where(l => l.Contains("LoadAsset failed") || l.Contains("Exception")).ToArray());
        }

        [Fact]
        public void ATablesInsertRowAndAPicturesReplaceRowOpenTheirChildRowsAndTheRightColumnRowInsertsAColumn()
        {
            Run(InsertAColumnFromATablesMenuAndOpenAPicturesReplaceRow, domain =>
            {
                Assert.Equal(new string[0], (string[])domain.GetData("errors"));
                Assert.Equal(new[] { "从左侧插入列", "从右侧插入列", "从上方插入行", "从下方插入行" }, (string[])domain.GetData("table"));
                Assert.Equal("2,3", (string)domain.GetData("cell"));
                Assert.Equal("3x4 True |X||", (string)domain.GetData("columns"));
                Assert.Equal("3 2 1 1 False", (string)domain.GetData("deleted"));
                Assert.Equal(new[] { "视频" }, (string[])domain.GetData("picture"));
            });
        }
    }
}
