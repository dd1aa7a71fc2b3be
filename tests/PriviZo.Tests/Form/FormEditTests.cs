using System.Linq;
using PriviZo.Form;
using PriviZo.Form.Drag;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace PriviZo.Tests.Form
{
    public class FormEditTests
    {
        private static void Select(ItemFormComp form, int startCol, int startRow, int endCol, int endRow)
        {
            form.FormItemDrag.SelectedCellData = new FormItemDrag.SelectedItemCellData
            {
                isSelected = true, startCol = startCol, startRow = startRow, endCol = endCol, endRow = endRow
            };
        }

        private static string[] Column(ItemFormComp form, int col)
        {
            return form.VerticalContentDataList[col - 1].FormCellDataList.Take(form.FormRowCount)
                .Select(c => c.CellFillStr.Text.Text ?? "").ToArray();
        }

        private static string ShownText(ItemFormComp form, int col, int row)
        {
            return form.VerticalContentList[col - 1].FormItemList[row - 1].itemFormCell.itemText.Text ?? "";
        }

        private static bool Masked(ItemFormComp form, int col, int row)
        {
            return form.VerticalContentList[col - 1].FormItemList[row - 1].CurrentTrans.Find("Mask").gameObject.activeSelf;
        }

        [Fact]
        public void InsertAndDeleteRowsAndColumnsMoveTheCellsWithThem()
        {
            var form = FormTests.CreateTable();
            var control = new FormInsertControl();

            Select(form, 1, 1, 1, 1);
            control.InsertRow(FormInsertDirection.UnderSide);
            Assert.Equal(3, form.FormRowCount);
            Assert.Equal(new[] { "Name", "", "Ada" }, Column(form, 1));
            Assert.Equal("Ada", ShownText(form, 1, 3));
            Assert.Equal(new[] { 32f, 32f, 40f }, form.itemDataForm.RowHeightList);
            // A row is as tall as its stored height or its tallest text, whichever is more: a line of text with its
            // padding fits the default row.
            float textHeight = form.VerticalContentDataList[0].FormCellDataList[0].CellFillStr.GetCellHeight(100);
            Assert.Equal(32, textHeight);
            Assert.Equal(new[] { textHeight, 32f, textHeight }, form.itemDataForm.LimitHeightForStr);
            Assert.Equal(300, form.TableSize.x);
            Assert.Equal(32 + 32 + 40, form.TableSize.y, 3);

            // A new column on the left takes the first column's width; each width w becomes
            // w / (300 + 100) * 300, so the table stays 300 wide.
            control.InsertColumn(FormInsertDirection.Left);
            Assert.Equal(4, form.FormColumnCount);
            var widths = new[] { 75f, 75f, 120f / 400 * 300, 80f / 400 * 300 };
            Assert.Equal(widths, form.itemDataForm.ColumnWidthList);
            Assert.Equal(new[] { "", "", "" }, Column(form, 1));
            Assert.Equal(new[] { "Name", "", "Ada" }, Column(form, 2));
            Assert.Equal("1815", ShownText(form, 3, 3));

            Select(form, 2, 2, 2, 2);
            control.DeleteRow();
            Assert.Equal(new[] { "Name", "Ada" }, Column(form, 2));
            Select(form, 1, 1, 1, 1);
            control.DeleteColumn();
            Assert.Equal(3, form.FormColumnCount);
            Assert.Equal(new[] { "Year", "1815" }, Column(form, 2));
            Assert.Equal("Name", ShownText(form, 1, 1));
            Assert.Equal(widths.Skip(1).Sum(), form.TableSize.x, 3);
            // "Name" heads a column 75 wide now, whose text box, inside its lines and padding, wraps it into two lines.
            Assert.Equal(form.VerticalContentDataList[0].FormCellDataList[0].CellFillStr.GetCellHeight(73) + 40, form.TableSize.y, 3);
            Assert.True(form.TableSize.y > 32 + 40);
            Assert.False(form.VerticalContentList[3].FormItemList[0].CurrentTrans.gameObject.activeSelf);
        }

        [Fact]
        public void DeletingTheFirstColumnOfAMergeKeepsTheRestMerged()
        {
            // Four columns; "Total" in the first row spans columns 2 to 4.
            var form = FormTests.CreateTable(@"{
                ""FormColumnCount"": 4, ""FormRowCount"": 2,
                ""ColumnWidthList"": [100, 120, 80, 60], ""RowHeightList"": [32, 40], ""LimitHeightForStr"": [0, 0],
                ""VerticalContentDataList"": [
                    { ""FormCellDataList"": [ { ""CellFillStr"": { ""Text"": { ""Text"": ""Name"" } } }, { } ] },
                    { ""FormCellDataList"": [ { ""ContiansAddColumn"": 2, ""CellFillStr"": { ""Text"": { ""Text"": ""Total"" } } }, { } ] },
                    { ""FormCellDataList"": [ { ""FatheCol"": 2, ""FatherRow"": 1 }, { } ] },
                    { ""FormCellDataList"": [ { ""FatheCol"": 2, ""FatherRow"": 1 }, { } ] } ] }");
            Assert.Equal(260, form.VerticalContentList[1].FormItemList[0].CurrentTrans.sizeDelta.x);

            Select(form, 2, 2, 2, 2);
            new FormInsertControl().DeleteColumn();

            Assert.Equal(3, form.FormColumnCount);
            var merged = form.VerticalContentList[1].FormItemList[0].CurrentTrans;
            Assert.True(merged.gameObject.activeSelf);
            Assert.Equal(140, merged.sizeDelta.x);
            Assert.False(form.VerticalContentList[2].FormItemList[0].CurrentTrans.gameObject.activeSelf);
        }

        [Fact]
        public void DraggingOverCellsMasksTheSelectedBlock()
        {
            var form = FormTests.CreateTable();
            var drag = form.FormItemDrag;
            var eventData = new PointerEventData(EventSystem.current);

            drag.OnBeginDrag(eventData);
            Select(form, 3, 2, 2, 1);
            drag.OnDrag(eventData);

            Assert.True(Masked(form, 2, 1));
            Assert.True(Masked(form, 3, 2));
            Assert.False(Masked(form, 1, 1));
            Assert.Equal(2, form.GetSelectedFormItemList().Count(i => i.RowId == 1));
        }

        [Fact]
        public void ColourAndTextGoToTheSelectedCells()
        {
            var form = FormTests.CreateTable();
            Select(form, 2, 1, 3, 1);
            new FormInsertControl().SetItemColor(form, Color.red);
            form.InsertText("Sum");

            Assert.Equal(new[] { "Sum", "1815" }, Column(form, 2));
            Assert.Equal(new[] { "Name", "Ada" }, Column(form, 1));
            Assert.Equal("Sum", ShownText(form, 3, 1));
            var background = form.VerticalContentList[1].FormItemList[0].CurrentTrans.GetComponent<UnityEngine.UI.Image>();
            Assert.Equal(Color.red, background.color);
            // Rows alternate the style's colours where no colour was set.
            var other = form.VerticalContentList[0].FormItemList[1].CurrentTrans.GetComponent<UnityEngine.UI.Image>();
            Assert.Equal((Color)form.Style.IntervalRowColor1, other.color);
        }

        [Fact]
        public void EditsWithoutASelectedTableDoNothing()
        {
            var form = FormTests.CreateTable();
            FormModule.Instance.CurrentSelectedItemForm = null;
            var control = new FormInsertControl();

            control.InsertRow(FormInsertDirection.UnderSide);
            control.DeleteColumn();

            Assert.Equal(2, form.FormRowCount);
            Assert.Equal(3, form.FormColumnCount);
        }

        [Fact]
        public void BoldWithoutACellSelectionGoesToEveryCell()
        {
            var form = FormTests.CreateTable();

            form.ChangetSelectedFormItemTextProperty(PriviZo.FlyingText3D.RichTextTagType.BOLD);

            Assert.All(form.VerticalContentDataList.SelectMany(v => v.FormCellDataList),
                c => Assert.True(c.IsSetTextBoldFormat && c.CellFillStr.Text.RichInfo.isBold));
            Select(form, 1, 1, 1, 1);
            form.ChangetSelectedFormItemTextProperty(PriviZo.FlyingText3D.RichTextTagType.BOLD);
            Assert.False(form.VerticalContentDataList[0].FormCellDataList[0].IsSetTextBoldFormat);
            Assert.True(form.VerticalContentDataList[1].FormCellDataList[0].IsSetTextBoldFormat);
        }
    }
}
