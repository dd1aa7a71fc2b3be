using System.Collections.Generic;
using PriviZo.Form;
using PriviZo.Form.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace PriviZo.Tests.Form
{
    public class FormResizeTests
    {
        [Fact]
        public void GizmoResizeScalesColumnsAndKeepsTheOppositeCorner()
        {
            var form = FormTests.CreateTable();
            var rect = (RectTransform)form.TransModel;
            var before = rect.anchoredPosition;

            FormDisplayManager.Instance.OnEndFormDrag(GizmoOperateDirection.LowerRight, new Vector2(2, 1), form);

            var widths = form.itemDataForm.ColumnWidthList;
            Assert.Equal(200, widths[0], 3);
            Assert.Equal(240, widths[1], 3);
            Assert.Equal(160, widths[2], 3);
            Assert.Equal(600, form.TableSize.x, 3);
            // The rows are measured again: each one-line text, with its padding, fits its row of 32 or 40.
            Assert.Equal(32, form.VerticalContentDataList[0].FormCellDataList[0].CellTextHeight);
            Assert.Equal(72, form.TableSize.y, 3);
            // Growing by 300 to the right moves the centre by half of it; the left and top edges stay.
            Assert.Equal(before.x + 150, rect.anchoredPosition.x, 3);
            Assert.Equal(before.y, rect.anchoredPosition.y, 3);
            var cell = form.VerticalContentList[2].FormItemList[0].CurrentTrans;
            Assert.Equal(440, cell.anchoredPosition.x, 3);
            Assert.Equal(160, cell.sizeDelta.x, 3);
        }

        [Fact]
        public void GizmoDragShowsTheTableMaskAndHidesItAtTheEnd()
        {
            var form = FormTests.CreateTable();
            FormEventManager.Instance.OnEditSelectListChangeEvent(new List<ItemFormComp> { form }, false, false);

            FormDisplayManager.Instance.GizmosDragBegin(form.TransModel, Vector3.zero, GizmoOperateDirection.LowerRight);
            var mask = form.TransModel.Find("DragMirrorImg");
            Assert.True(mask.gameObject.activeSelf);
            Assert.Equal("Custom/TableMaskShader", mask.GetComponent<Image>().material.shader.name);

            FormDisplayManager.Instance.GizmosOnEndDrag(GizmoOperateDirection.LowerRight);
            Assert.False(mask.gameObject.activeSelf);
            Assert.Equal(300, form.TableSize.x);
        }

        [Fact]
        public void DeletingEveryRowDeletesTheTable()
        {
            var form = FormTests.CreateTable();
            form.FormItemDrag.SelectedCellData = new PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData
            {
                isSelected = true, startCol = 1, startRow = 1, endCol = 1, endRow = 2
            };
            var root = form.Root;

            new FormInsertControl().DeleteRow();
            EngineLoop.Frame();

            Assert.True(root == null);
            Assert.Null(FormModule.Instance.CurrentSelectedItemForm);
        }
    }
}
