using System.Collections.Generic;
using Autofac;
using PriviZo.FlyingText3D;
using PriviZo.Form;
using PriviZo.Form.Drag;
using SylaTec;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 表格格式菜单条: rows and columns put in beside the selected cells of the selected table, or
    /// taken out, as the table's context menu does.
    /// </summary>
    internal sealed class FormFormatMenuBar : ItemFormatMenuBar
    {
        protected override void OnInitialise()
        {
            base.OnInitialise();
            BindButton("BtnInsertRowUp", () => Operate(op => op.InsertRow(FormInsertDirection.FormInsertDirection_UP)));
            BindButton("BtnInsertRowDown", () => Operate(op => op.InsertRow(FormInsertDirection.FormInsertDirection_DOWN)));
            BindButton("BtnInsertColumnLeft", () => Operate(op => op.InsertColumn(FormInsertDirection.FormInsertDirection_LEFT)));
            BindButton("BtnInsertColumnRight", () => Operate(op => op.InsertColumn(FormInsertDirection.FormInsertDirection_RIGHT)));
            BindButton("BtnDeleteRow", () => Operate(op => op.DeleteRow()));
            BindButton("BtnDeleteColumn", () => Operate(op => op.DeleteColumn()));
        }

        /// <summary>
        /// The selected tables are the ones the form part's operations act on.
        /// </summary>
        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            List<ItemFormComp> forms = (Container.Resolve<ItemSelection>().GetSelectedItems() ?? new List<PriviZo.DataProvider.BaseData.BaseInstance>()).FindAll(item => item is ItemFormComp).ConvertAll(item => (ItemFormComp)item);
            FormModule.Instance.CurrentSelectedItemFormList = forms;
            FormModule.Instance.CurrentSelectedItemForm = forms.Count == 1 ? forms[0] : null;
        }

        /// <summary>
        /// Without selected cells the operation takes the cell being typed in (a new table's first);
        /// without that, nothing is done. The cells it acts on are the table's selection, which
        /// follows them after it, as does the input of the cell typed in. A failed operation is logged,
        /// as the context menu's items do.
        /// </summary>
        private void Operate(System.Action<FormOperation> operation)
        {
            ItemFormComp form = FormModule.Instance.CurrentSelectedItemForm;
            if (form == null)
            {
                return;
            }
            FormItemDrag.SelectedItemCellData cells = form.FormItemDrag.SelectedCellData;
            FormItem edited = FormDisplayManager.Instance.CurrentEditeCell;
            // It stays set after Escape ends its input and after a press selects another cell: the typing follows it
            // only while its input is live and it is the selection's cell.
            if (edited != null && (edited.ItemForm != form || !Text3DInputUtility.Instance.isFocus))
            {
                edited = null;
            }
            if (!cells.isSelected || cells.startRow <= 0 || cells.startCol <= 0)
            {
                if (edited == null)
                {
                    return;
                }
                cells.startRow = cells.endRow = edited.RowId;
                cells.startCol = cells.endCol = edited.ColumnId;
            }
            cells.isSelected = true;
            form.FormItemDrag.SetSelectedCellData(cells);
            CellData cell = null;
            CellData typed = null;
            FlyingText3DInput input = Text3DInputUtility.Instance.input;
            int caret = input != null ? input.selectionFocusPosition : 0;
            try
            {
                cell = form.VerticalContentDataList[cells.startCol - 1].FormCellDataList[cells.startRow - 1];
                typed = edited != null && edited.cellData == cell ? cell : null;
                operation(new FormOperation());
            }
            catch (System.Exception e)
            {
                LogHelper.LogError(e, "");
            }
            // A delete of the whole table (FormOperation takes it off the page) leaves nothing to follow.
            if (FormModule.Instance.CurrentSelectedItemForm == null)
            {
                return;
            }
            // The selection follows its cell where rows or columns went in before it.
            FormItem moved = ItemOf(form, cell);
            if (moved != null)
            {
                cells.endCol += moved.ColumnId - cells.startCol;
                cells.endRow += moved.RowId - cells.startRow;
                cells.startCol = moved.ColumnId;
                cells.startRow = moved.RowId;
                form.FormItemDrag.SetSelectedCellData(cells);
            }
            else
            {
                // Where a delete took its cell, it keeps its place within the table, as the delete's input does.
                cells.startCol = System.Math.Min(cells.startCol, form.FormColumnCount);
                cells.endCol = System.Math.Min(cells.endCol, form.FormColumnCount);
                cells.startRow = System.Math.Min(cells.startRow, form.FormRowCount);
                cells.endRow = System.Math.Min(cells.endRow, form.FormRowCount);
                form.FormItemDrag.SetSelectedCellData(cells);
            }
            // So does the typing in a cell, at its caret (an insert put the input on the new row's or column's first cell).
            moved = ItemOf(form, typed);
            if (moved != null)
            {
                FormDisplayManager.Instance.ShowTextInput(moved);
                Text3DInputUtility.Instance.input.selectionAnchorPosition = Text3DInputUtility.Instance.input.selectionFocusPosition = caret;
            }
        }

        /// <summary>
        /// The cell showing the given cell data, or null where the table no longer holds it.
        /// </summary>
        private static FormItem ItemOf(ItemFormComp form, CellData data)
        {
            int col = form.VerticalContentDataList.FindIndex(c => c.FormCellDataList.Contains(data));
            return col < 0 ? null : form.VerticalContentList[col].FormItemList[form.VerticalContentDataList[col].FormCellDataList.IndexOf(data)];
        }
    }
}
