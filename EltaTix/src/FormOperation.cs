using System.Collections.Generic;
using Autofac;
using DG.Tweening;
using EltaTix.UndoRedoOperations;
using GalroRo;
using PriviZo.Form;
using PriviZo.Form.Events;
using PriviZo.DataProvider.BaseData;
using PriviZo.UndoRedo;
using SylaTec;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The editor's table operations: the form part's insert and delete control, plus the undo
    /// record, sizing and first-cell selection of a new table.
    /// </summary>
    public class FormOperation : FormInsertControl
    {
        /// <summary>
        /// Snapshots the tables before an edit; hand the record to EndRecord after it.
        /// </summary>
        internal static UndoRedoItemFormModify StartRecord(List<ItemFormComp> formItems)
        {
            UndoRedoItemFormModify record = new UndoRedoItemFormModify();
            record.StartRecord(formItems);
            return record;
        }

        /// <summary>
        /// Snapshots the tables after the edit and adds the record to the undo stack when valid.
        /// </summary>
        internal static void EndRecord(UndoRedoItemFormModify record)
        {
            if (record == null)
            {
                return;
            }
            record.EndRecord();
            if (record.IsVaild())
            {
                UndoRedoManager.Instance.AddOperation(record);
            }
        }

        public static void RegistWidthHeight(ItemFormComp itemForm, int columnCount, int rowCount)
        {
            FormDisplayManager.Instance.RegistWidthHeight(itemForm, columnCount, rowCount);
        }

        /// <summary>
        /// Sizes the new table's rect to its data, so later layout measures its growth from there.
        /// </summary>
        public static void AdjustFormSize(ItemFormComp itemForm)
        {
            RectTransform rect = itemForm.TransModel as RectTransform;
            if (rect != null)
            {
                rect.sizeDelta = new Vector2(itemForm.itemDataForm.Width, itemForm.itemDataForm.Height);
            }
        }

        /// <summary>
        /// Selects the table and its first cell, the cells its operations act on, and opens text
        /// input on it half a second later; a table without cells is left as it is.
        /// </summary>
        public static void SelectFirstCell(ItemFormComp itemForm)
        {
            if (itemForm == null || itemForm.VerticalContentList == null || itemForm.VerticalContentList.Count == 0 || itemForm.VerticalContentList[0].FormItemList.Count == 0)
            {
                return;
            }
            FormItem item = itemForm.VerticalContentList[0].FormItemList[0];
            PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData cells = itemForm.FormItemDrag.SelectedCellData;
            cells.startCol = cells.endCol = cells.startRow = cells.endRow = 1;
            cells.isSelected = true;
            itemForm.FormItemDrag.SelectedCellData = cells;
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { itemForm });
            if (FormEventManager.Instance.SetIsInputingEvent != null)
            {
                FormEventManager.Instance.SetIsInputingEvent(false);
            }
            DOVirtual.DelayedCall(0.5f, () => FormDisplayManager.Instance.ShowTextInput(item));
        }

        public new void DeactivateInputField()
        {
            FormInsertControl.DeactivateInputField();
        }

        public new void InsertMoreRow(ItemFormComp itemForm, int startRow, int containsRowNum, int cloneRow, FormInsertDirection direction, bool isUpdateData = true)
        {
            FormInsertControl.InsertMoreRow(itemForm, startRow, containsRowNum, cloneRow, direction, isUpdateData);
        }

        public new void InsertMoreCol(ItemFormComp itemForm, int startCol, float with, int containsColNum, int cloneCol, FormInsertDirection direction, bool isUpdateData = true)
        {
            FormInsertControl.InsertMoreCol(itemForm, startCol, with, containsColNum, cloneCol, direction, isUpdateData);
        }

        public new void DeleteColumn()
        {
            Delete(base.DeleteColumn);
        }

        public new void DeleteRow()
        {
            Delete(base.DeleteRow);
        }

        /// <summary>
        /// A delete of every column or row deletes the table (the form part's DeleteTable clears the selected
        /// table), which then goes off the page as the editor's delete takes an item off it.
        /// </summary>
        private static void Delete(System.Action delete)
        {
            ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
            delete();
            if (itemForm != null && FormModule.Instance.CurrentSelectedItemForm == null)
            {
                List<BaseInstance> items = new List<BaseInstance> { itemForm };
                DependencyInjection.Container.Resolve<ArtificialOperationItem>().OnDeleteItems(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, items);
                FileManager.Instance.RemoveItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, items);
            }
        }
    }
}
