using System.Collections.Generic;
using Autofac;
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
        /// follows them after it. A failed operation is logged, as the context menu's items do.
        /// </summary>
        private void Operate(System.Action<FormOperation> operation)
        {
            ItemFormComp form = FormModule.Instance.CurrentSelectedItemForm;
            if (form == null)
            {
                return;
            }
            FormItemDrag.SelectedItemCellData cells = form.FormItemDrag.SelectedCellData;
            if (cells.startRow <= 0 || cells.startCol <= 0)
            {
                FormItem edited = FormDisplayManager.Instance.CurrentEditeCell;
                if (edited == null || edited.ItemForm != form)
                {
                    return;
                }
                cells.startRow = cells.endRow = edited.RowId;
                cells.startCol = cells.endCol = edited.ColumnId;
            }
            cells.isSelected = true;
            form.FormItemDrag.SetSelectedCellData(cells);
            CellData cell = null;
            try
            {
                cell = form.VerticalContentDataList[cells.startCol - 1].FormCellDataList[cells.startRow - 1];
                operation(new FormOperation());
            }
            catch (System.Exception e)
            {
                LogHelper.LogError(e, "");
            }
            // The selection follows its cell where rows or columns went in before it.
            int col = form.VerticalContentDataList.FindIndex(c => c.FormCellDataList.Contains(cell));
            if (col >= 0)
            {
                int row = form.VerticalContentDataList[col].FormCellDataList.IndexOf(cell);
                cells.endCol += col + 1 - cells.startCol;
                cells.endRow += row + 1 - cells.startRow;
                cells.startCol = col + 1;
                cells.startRow = row + 1;
                form.FormItemDrag.SetSelectedCellData(cells);
            }
        }
    }
}
