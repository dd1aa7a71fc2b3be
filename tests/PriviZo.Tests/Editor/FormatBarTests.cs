using System.Collections.Generic;
using System.Linq;
using Autofac;
using EltaTix;
using GalroRo;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.PPTPage;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class FormatBarTests
    {
        // Selected as the user's click on it selects it; the format tab shows the item's bar.
        private static void Select(BaseInstance item)
        {
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { item });
            UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("ToggleMenuPanel/FormatToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
        }

        private static void InsertATable()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertTable/BtnInsertTable"));
            Transform grid = UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content");
            Set("gridUnreached", Dialogs.Views.Unreached(grid.parent.parent));
            // The grid's cell of the second column, third row (ten to a row, after the hidden prefab), hovered and clicked.
            MouseClick(grid.GetChild(1 + 2 * 10 + 1));
            var form = (ItemFormComp)page.ListItems.Last();
            Set("table", form.FormRowCount + "x" + form.FormColumnCount);
            // The new table's first cell takes the typing half a second later; the bar's row goes below it.
            EngineLoop.RunFor(1f);
            Input.TypeText("A");
            Select(form);
            MonoBehaviour bar = ChartEditTests.Bar("FormFormatMenuBar");
            Click(bar, "BtnInsertRowDown");
            Input.TypeText("v");
            Set("tableAfter", form.FormRowCount + "x" + form.FormColumnCount + " " + form.itemDataForm.RowHeightList.Count);
            // Columns left and right of a cell being typed in, clicked with the mouse, each typed after with no new
            // press; then a row above it, and a column left of a cell of the next row typed in.
            TypeIntoCell(form, 2, 1, "B");
            InsertAndType(bar, "BtnInsertColumnLeft", "<");
            InsertAndType(bar, "BtnInsertColumnRight", ">");
            Set("columns", form.FormRowCount + "x" + form.FormColumnCount + " " + form.itemDataForm.ColumnWidthList.Count);
            InsertAndType(bar, "BtnInsertRowUp", "^");
            TypeIntoCell(form, 4, 2, "z");
            InsertAndType(bar, "BtnInsertColumnLeft", "y");
            // Typed into the new left column's cell; that typed cell's right neighbour pressed, a column left of it,
            // and typed into that column's cell.
            TypeIntoCell(form, 4, 1, "C");
            ContextMenuTests.Press(0, CellOnScreen(form, 5, 1));
            MouseClick(bar.transform.Find("BtnInsertColumnLeft"));
            TypeIntoCell(form, 5, 1, "+");
            Set("typed", string.Join("|", form.VerticalContentDataList.Select(c => string.Join(",", c.FormCellDataList.Select(d => PriviZo.FlyingText3D.ParagraphHelper.GetText(d.CellFillStr.Text.ParagraphInfo))))));
            Set("typedInCell", TextInCell(form, 3, 2));
            InsertAfterTheInputEnded(form, bar);

            // The grid's button for a size of the user's own: the insert dialog, its rows down from three to two.
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertTable/BtnInsertTable"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Button"));
            Transform dialog = UIManager.Instance.GetExistDlg(EditorType("DlgFormInsert")).transform.Find("Container");
            Set("insertUnreached", Dialogs.Views.Unreached(dialog.parent));
            MouseClick(dialog.Find("InputGroup/RowInputField/BtnDown"));
            MouseClick(dialog.Find("BtnSure"));
            form = (ItemFormComp)page.ListItems.Last();
            Set("customTable", page.ListItems.Count + " " + form.FormRowCount + "x" + form.FormColumnCount);
            // A column right of the cell being typed in (the new table's first).
            EngineLoop.RunFor(1f);
            Select(form);
            MouseClick(bar.transform.Find("BtnInsertColumnRight"));
            Set("customColumns", form.FormRowCount + "x" + form.FormColumnCount);
        }

        // A 2x2 table from the grid, its cell of the second column and row typed in; the bar's delete clicked twice
        // with the mouse: the table's size after the first, and whether the table stands, and is on the page, after the second.
        private static string DeleteTwice(string button)
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertTable/BtnInsertTable"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content").GetChild(1 + 10 + 1));
            var form = (ItemFormComp)page.ListItems.Last();
            EngineLoop.RunFor(1f);
            Select(form);
            TypeIntoCell(form, 2, 2, "Cy");
            MonoBehaviour bar = ChartEditTests.Bar("FormFormatMenuBar");
            MouseClick(bar.transform.Find(button));
            EngineLoop.RunFor(1f);
            string size = form.FormRowCount + "x" + form.FormColumnCount;
            MouseClick(bar.transform.Find(button));
            EngineLoop.RunFor(1f);
            return size + " " + (form.Root != null) + " " + page.ListItems.Contains(form);
        }

        // A 2x2 table's cell typed in, the table deselected by a click on empty stage and selected again by a click on
        // its left border, beside its cells: each insert and delete of its bar leaves it as it is; then a cell pressed,
        // and its column deleted.
        private static void BarWithNoCellSelected()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertTable/BtnInsertTable"));
            MouseClick(UIManager.Instance.GetExistDlg(EditorType("DlgFormEdit")).transform.Find("Container/Content").GetChild(1 + 10 + 1));
            var form = (ItemFormComp)page.ListItems.Last();
            EngineLoop.RunFor(1f);
            TypeIntoCell(form, 2, 2, "Cy");
            ContextMenuTests.Press(0, new Vector2(1615f, 35f));
            var corners = new Vector3[4];
            ((RectTransform)form.Root.transform.Find("OutBorder/Left")).GetWorldCorners(corners);
            ContextMenuTests.Press(0, (Camera.main.WorldToScreenPoint(corners[0]) + Camera.main.WorldToScreenPoint(corners[2])) / 2);
            MouseClick(UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("ToggleMenuPanel/FormatToggle"));
            MonoBehaviour bar = ChartEditTests.Bar("FormFormatMenuBar");
            System.Func<string> table = () => form.FormRowCount + "x" + form.FormColumnCount + " " + string.Join("|", form.VerticalContentDataList.Select(c => string.Join(",", c.FormCellDataList.Select(d => PriviZo.FlyingText3D.ParagraphHelper.GetText(d.CellFillStr.Text.ParagraphInfo)))));
            var states = new List<string> { DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems().Contains(form) + " " + table() };
            foreach (string button in new[] { "BtnInsertRowUp", "BtnInsertRowDown", "BtnInsertColumnLeft", "BtnInsertColumnRight", "BtnDeleteRow", "BtnDeleteColumn" })
            {
                MouseClick(bar.transform.Find(button));
                states.Add(table());
            }
            ContextMenuTests.Press(0, CellOnScreen(form, 1, 1));
            MouseClick(bar.transform.Find("BtnDeleteColumn"));
            states.Add(table());
            Set("noCellSelected", states.ToArray());
        }

        // A cell typed in and left by Escape (the table left selected as a whole), a row below and typed: nothing goes in;
        // one press on another cell, a column left of it and typed: the cell left keeps its text, the typing goes into
        // the new column's first cell.
        private static void InsertAfterTheInputEnded(ItemFormComp form, MonoBehaviour bar)
        {
            TypeIntoCell(form, 4, 2, "E");
            Keys(KeyCode.Escape);
            InsertAndType(bar, "BtnInsertRowDown", "!");
            ContextMenuTests.Press(0, CellOnScreen(form, 5, 2));
            InsertAndType(bar, "BtnInsertColumnLeft", "?");
            System.Func<int, int, string> text = (column, row) => PriviZo.FlyingText3D.ParagraphHelper.GetText(form.VerticalContentDataList[column - 1].FormCellDataList[row - 1].CellFillStr.Text.ParagraphInfo);
            Set("typedAfterLeaving", new[] { text(4, 2), text(1, 3), text(5, 1) });
        }

        internal static Vector2 CellOnScreen(ItemFormComp form, int column, int row)
        {
            return Camera.main.WorldToScreenPoint(form.VerticalContentList[column - 1].FormItemList[row - 1].itemFormCell.itemText.Root.transform.position);
        }

        // Whether the cell's characters stand within the cell's height on the screen.
        internal static bool TextInCell(ItemFormComp form, int column, int row)
        {
            FormItem cell = form.VerticalContentList[column - 1].FormItemList[row - 1];
            Transform text = cell.itemFormCell.itemText.Root.transform;
            Bounds bounds = text.GetComponent<MeshFilter>().mesh.bounds;
            var corners = new Vector3[4];
            cell.CurrentTrans.GetWorldCorners(corners);
            System.Func<Vector3, float> y = at => Camera.main.WorldToScreenPoint(at).y;
            return y(text.TransformPoint(bounds.min)) >= y(corners[0]) && y(text.TransformPoint(bounds.max)) <= y(corners[1]);
        }

        // Two presses on the table's cell with the mouse, then the text typed into it.
        internal static void TypeIntoCell(ItemFormComp form, int column, int row, string text)
        {
            ContextMenuTests.Press(0, CellOnScreen(form, column, row));
            ContextMenuTests.Press(0, CellOnScreen(form, column, row));
            Input.TypeText(text);
            EngineLoop.RunFor(0.2f);
        }

        // The table bar's button clicked with the mouse, and the text typed straight after it.
        private static void InsertAndType(MonoBehaviour bar, string button, string text)
        {
            MouseClick(bar.transform.Find(button));
            Input.TypeText(text);
            EngineLoop.RunFor(0.2f);
        }

        private static string Text(MonoBehaviour bar, string path)
        {
            return bar.transform.FindDeepChildComponent<InputField>(path, true).text;
        }

        private static void Type(MonoBehaviour bar, string path, string text)
        {
            InputField input = bar.transform.FindDeepChildComponent<InputField>(path, true);
            input.text = text;
            input.onEndEdit.Invoke(text);
            EngineLoop.Frame();
        }

        // A rectangle from the shape picker, placed with a click on the page; its bar's third fill colour and an outline width.
        private static void InsertAndFormatAShape()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            MouseClick(ChartEditTests.InsertBar().transform.Find("InsertPanel/Top/InsertShape/BtnInsertShape"));
            Transform picker = UIManager.Instance.GetExistDlg<DlgGeometryView>().transform.Find("ItemGroup");
            Transform[] items = picker.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Set("icons", items.Select(t => t.Find("icon").GetComponent<Image>().sprite != null).ToArray());
            MouseClick(items.First(t => t.name == "2_4"));
            // The drawing overlay covers the screen: the click at its centre lands on the page.
            MouseClick(GameObject.Find("DrawCanvas").transform);
            var shape = (PriviZo.ShapeComponent.ItemShape2D)page.ListItems.Last();
            Select(shape);
            MonoBehaviour bar = ChartEditTests.Bar("ShapeMenuBar");
            Click(bar.transform.Find("FillColorGroup").GetChild(3));
            Type(bar, "LineWidthInput", "4");
            var property = shape.CurrentType.Property;
            Set("shape", new[] { shape.ItemDataShape2D.ShapeType.ToString(), property.FillProperty.FillData.SvgColor.color.ToString(), property.LineStyleProperty.LineData.Width.ToString() });
        }

        // A word cloud from the insert bar, its words edited in its bar's text panel; deselected, another item
        // selected and the cloud again, its words are edited there anew.
        private static void InsertAndEditAWordCloud()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Click(ChartEditTests.InsertBar(), "InsertPanel/Second/WordCloud/InsertWordCloud");
            var cloud = (PriviZo.WordCloud.ItemWordCloud)page.ListItems.Last();
            var states = new List<string>();
            Select(cloud);
            MonoBehaviour bar = ChartEditTests.Bar("WordCloudMenuBar");
            string before = Text(bar, "TextInput");
            states.Add(bar.transform.Find("EditTextPanel").gameObject.activeSelf.ToString());
            Type(bar, "TextInput", "alpha\nbeta\n");
            states.Add(string.Join(",", cloud.ItemData.Texts.Select(t => t.text)));
            DependencyInjection.Container.Resolve<ItemSelection>().Select(null);
            EngineLoop.Frame();
            Select(page.ListItems.First());
            Select(cloud);
            bar = ChartEditTests.Bar("WordCloudMenuBar");
            states.Add(bar.transform.Find("EditTextPanel").gameObject.activeSelf.ToString());
            Type(bar, "TextInput", Text(bar, "TextInput") + "\ngamma");
            states.Add(string.Join(",", cloud.ItemData.Texts.Select(t => t.text)));
            Set("wordCloud", new[] { before }.Concat(states).ToArray());
        }

        // A dynamic number on the page (its insert entry is hidden), its values edited in its bar.
        private static void EditADynamicNumber()
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            var number = new PriviZo.DynamicNumber.ItemDynamicNumber(new PriviZo.DynamicNumber.ItemDynamicNumberData());
            FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, page, number);
            Select(number);
            MonoBehaviour bar = ChartEditTests.Bar("DynamicNumberFormatMenuBar");
            string before = Text(bar, "StartValueInput") + "-" + Text(bar, "EndValueInput") + " " + Text(bar, "TimeInput");
            Type(bar, "StartValueInput", "100");
            Type(bar, "TimeInput", "2.5");
            var data = number.ItemData.numberData;
            Set("dynamicNumber", new[] { before, data.startValue + "-" + data.endValue + " " + data.time });
        }

        private static void FormatItems()
        {
            Set("deleted", new[] { DeleteTwice("BtnDeleteColumn"), DeleteTwice("BtnDeleteRow") });
            InsertATable();
            InsertAndFormatAShape();
            InsertAndEditAWordCloud();
            EditADynamicNumber();
            Set("log", string.Join("\n", Log.Where(l => l.Contains("Exception"))));
        }

        [Fact]
        public void TheTableBarChangesNothingWithNoCellSelected()
        {
            Run(BarWithNoCellSelected, domain => Assert.Equal(new[] { "True 2x2 ,|,Cy" }.Concat(Enumerable.Repeat("2x2 ,|,Cy", 6)).Concat(new[] { "2x1 ,Cy" }), (string[])domain.GetData("noCellSelected")));
        }

        [Fact]
        public void TableShapeWordCloudAndDynamicNumberAreFormattedThroughTheirBars()
        {
            Run(FormatItems, domain =>
            {
                Assert.Equal("", (string)domain.GetData("log"));
                // A 3x2 table from the insert grid, a row and two columns from its bar, and a 2x3 one from the insert dialog, a column.
                Assert.Equal(new string[0], (string[])domain.GetData("gridUnreached"));
                Assert.Equal(new string[0], (string[])domain.GetData("insertUnreached"));
                Assert.Equal("3x2", (string)domain.GetData("table"));
                Assert.Equal("4x2 4", (string)domain.GetData("tableAfter"));
                Assert.Equal("4x4 4", (string)domain.GetData("columns"));
                // The right column lands right of the typed cell; typing straight after each insert goes on in the cell
                // typed in, and after a press into the cell pressed.
                Assert.Equal(",Av,,,|,,,,|,B<>^,,,|C,,,,|+,,,,|,zy,,,", (string)domain.GetData("typed"));
                Assert.True((bool)domain.GetData("typedInCell"));
                Assert.Equal(new[] { "E", "", "?" }, (string[])domain.GetData("typedAfterLeaving"));
                Assert.Equal("2 2x3", (string)domain.GetData("customTable"));
                Assert.Equal("2x4", (string)domain.GetData("customColumns"));
                // The bar's delete of the selected cell's column, or row, of a 2x2 table, then of the last one: the table goes.
                Assert.Equal(new[] { "2x1 False False", "1x2 False False" }, (string[])domain.GetData("deleted"));
                // Each shape of the picker has its icon (shapeicon.ab); the rectangle clicked is the one inserted, and the palette's third colour fills it.
                Assert.NotEmpty((bool[])domain.GetData("icons"));
                Assert.DoesNotContain(false, (bool[])domain.GetData("icons"));
                Assert.Equal(new[] { "矩形", new Color(0xD6 / 255f, 0x3A / 255f, 0x3A / 255f).ToString(), "4" }, (string[])domain.GetData("shape"));
                Assert.Equal(new[] { "3D文字云", "True", "alpha,beta", "True", "alpha,beta,gamma" }, (string[])domain.GetData("wordCloud"));
                Assert.Equal(new[] { "10-1 1", "100-1 2.5" }, (string[])domain.GetData("dynamicNumber"));
            });
        }
    }
}
