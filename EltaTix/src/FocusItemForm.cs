/*
 * Gives a selected table keyboard navigation between its cells, plus copy, cut, paste, delete and
 * style clearing that act on the selected cells rather than the whole item. Arrow keys go to
 * MoveCell, which moves a one-cell selection and can wrap across rows or columns, or to
 * ExpansionSelectCell, which grows the selection from its fixed start corner. Both read and write
 * the selection rectangle in FormItemDrag.SelectedCellData, whose columns and rows are 1-based, so
 * lists are indexed with value - 1. A caret listener records the frame of the last caret move, and
 * MoveCell ignores an arrow in that same frame. Copying several cells builds a standalone table
 * with CreateItemDataForm. Pasting that table grows the target, overwrites its cells and applies
 * the table style, then re-measures the rows and re-places the table.
 */
using Autofac;
using EltaTix.UndoRedoOperations;
using SylaTec;
using PriviZo.Clipboard;
using PriviZo.DataProvider.BaseData;
using PriviZo.Form;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.InputEvent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EltaTix
{
    partial class FocusItemForm : FocusItemText
    {
        /// <summary>
        /// Registers the caret listener while the component is enabled. OnDisable removes it, so
        /// the frame stamp that MoveCell checks is only updated while this component is active.
        /// </summary>
        void OnEnable()
        {
            Text3DInputUtility.Instance.AddCaretPositionChangeListener(OnInputTextCaretPositonChange);
        }
        private void OnDisable()
        {
            Text3DInputUtility.Instance.RemoveCaretPositionChangeListener(OnInputTextCaretPositonChange);
        }
        /// <summary>
        /// The base handler runs first, then arrows are handled here. With two keys on key down,
        /// Shift plus an arrow grows the selection and Ctrl plus an arrow steps one cell through
        /// the table. On key repeat only the Ctrl form is handled, so a held Shift+arrow grows the
        /// selection once. A lone arrow moves on both the first press and each repeat.
        /// </summary>
        protected override void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            base.OnKeyboardEventListener(eventinfo);

            if (eventinfo != null)
            {
                // Two keys means one modifier plus one arrow; other combinations fall through with
                // no effect here.
                if (eventinfo.keys.Count == 2)
                {
                    if (eventinfo.isKeyDown)
                    {
                        if (HasShift(eventinfo))
                        {
                            if (eventinfo.keys.Contains(KeyCode.UpArrow))
                            {                              
                                // ExpansionSelectCell moves only the end corner, so Shift+Up
                                // shrinks or grows the selection by one row on the side away from
                                // the anchor.
                                ExpansionSelectCell(0, -1);
                            }
                            else if (eventinfo.keys.Contains(KeyCode.DownArrow))
                            {
                                ExpansionSelectCell(0, 1);
                            }
                            else if (eventinfo.keys.Contains(KeyCode.LeftArrow))
                            {
                                ExpansionSelectCell(-1, 0);
                            }
                            else if (eventinfo.keys.Contains(KeyCode.RightArrow))
                            {
                                ExpansionSelectCell(1, 0);
                            }
                            
                        }
                        else if (HasCtrl(eventinfo))
                        {
                            // Ctrl with Up or Left both step to the previous column. Because
                            // MoveCell wraps from column 1 to the last column of the row above,
                            // repeated presses walk backwards through the cells in reading order.
                            if (eventinfo.keys.Contains(KeyCode.UpArrow) || eventinfo.keys.Contains(KeyCode.LeftArrow))
                            {
                                MoveCell(-1, 0);
                            }
                            else if (eventinfo.keys.Contains(KeyCode.DownArrow) || eventinfo.keys.Contains(KeyCode.RightArrow))
                            {
                                // Ctrl with Down or Right both step forward, wrapping from the
                                // last column to column 1 of the next row.
                                MoveCell(1, 0);
                            }
                        }
                    }
                    else if (eventinfo.isKeyPress)
                    if (HasCtrl(eventinfo))
                    {
                        if (eventinfo.keys.Contains(KeyCode.UpArrow) || eventinfo.keys.Contains(KeyCode.LeftArrow))
                        {
                            MoveCell(-1, 0);
                        }
                        else if (eventinfo.keys.Contains(KeyCode.DownArrow) || eventinfo.keys.Contains(KeyCode.RightArrow))
                        {
                            MoveCell(1, 0);
                        }
                    }

                }
                else if (eventinfo.keys.Count == 1)
                {

                    // A plain arrow moves in its own direction. MoveCell decides whether the caret
                    // inside a focused cell takes the key instead.
                    if (eventinfo.isKeyDown || eventinfo.isKeyPress)
                    {
                        if (eventinfo.keys.Contains(KeyCode.UpArrow))
                        {
                            MoveCell(0, -1);
                        }
                        else if (eventinfo.keys.Contains(KeyCode.DownArrow))
                        {
                            MoveCell(0, 1);
                        }
                        else if (eventinfo.keys.Contains(KeyCode.LeftArrow))
                        {
                            MoveCell(-1, 0);
                        }
                        else if (eventinfo.keys.Contains(KeyCode.RightArrow))
                        {
                            MoveCell(1, 0);
                        }
                    }
                }
            }
        }
        /// <summary>
        ///     复制
        /// </summary>
		public override void OnCopy()
        {
            // While a text input has focus, only the edited text is copied; the table-cell logic
            // below applies only when no input is focused.
            if (Text3DInputUtility.Instance.isFocus)
            {
                CopyEditText();
            }
            else
            {
                // Cell-level copy happens only when exactly one item is selected and it is a
                // table. Several items, or one item that is not a table, are copied whole.
                List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>()
                    .GetSelectedItems();
                if (selectedItems != null)
                {
                    if (selectedItems.Count == 1)
                    {
                        ItemFormComp selectedForm = selectedItems[0] as ItemFormComp;
                        if (selectedForm == null)   //整体复制表格
                        {
                            ClipboardCopy.Instance.CopyItems();
                        }
                        else
                        {
                            List<FormItem> operateForm = selectedForm.GetSelectedFormItemList();
                            // A null cell list copies the table whole. An empty list matches
                            // neither branch below, so nothing is copied then.
                            if (operateForm == null)
                            {
                                ClipboardCopy.Instance.CopyItems();
                            }
                            else
                            {
                                // One cell is copied as its text item alone, so a later paste sees
                                // an ItemDataText. Several cells are wrapped in a new table built
                                // from the selection rectangle, so a later paste sees an
                                // ItemDataForm.
                                if (operateForm.Count == 1)
                                {
                                    ClipboardCopy.Instance.CopyItems(new List<BaseInstance>()
                                        {
                                            operateForm[0].itemFormCell.itemText
                                        });
                                }
                                else if (operateForm.Count > 1)
                                {
                                    // CreateItemDataForm returns null when the table has no active
                                    // cell selection, and nothing is copied then.
                                    ItemDataForm subForm = CreateItemDataForm(selectedForm);
                                    if (subForm != null)
                                    {
                                        ItemFormComp subFormComp = new ItemFormComp(subForm);
                                        ClipboardCopy.Instance.CopyItems(new List<BaseInstance>()
                                            {
                                                subFormComp
                                            });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        ClipboardCopy.Instance.CopyItems();
                    }
                }
            }
        }
        /// <summary>
        ///     剪切
        /// </summary>
		public override void OnCut()
        {
            // With a focused input, the edited text is copied and then the input deletes its
            // selection and raises its value-change notification.
            if (Text3DInputUtility.Instance.isFocus)
            {
                CopyEditText();
                Text3DInputUtility.Instance.input.DeleteAndSendValueChange();
            }
            else
            {
                // Same routing as OnCopy: only a single selected table gets cell-level cutting.
                List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>()
                    .GetSelectedItems();
                if (selectedItems != null)
                {
                    if (selectedItems.Count == 1)
                    {
                        ItemFormComp selectedForm = selectedItems[0] as ItemFormComp;

                        if (selectedForm == null)   //整体剪切表格
                        {
                            ClipboardCopy.Instance.CutItems();
                        }
                        else
                        {
                            List<FormItem> operateForm = selectedForm.GetSelectedFormItemList();
                            // Unlike OnCopy, an empty cell list also falls back to cutting the
                            // whole item.
                            if (operateForm == null || operateForm.Count == 0)
                            {
                                ClipboardCopy.Instance.CutItems();
                            }
                            else
                            {
                                List<ItemFormComp> needRecordItemFormList = new List<ItemFormComp>();
                                needRecordItemFormList.Add(selectedForm);
                                // The undo record starts before anything is copied or cleared, so
                                // undo restores the cell contents of this one table.
                                UndoRedoItemFormModify record = FormOperation.StartRecord(needRecordItemFormList);


                                if (operateForm.Count == 1) //复制单个cell
                                {                                    
                                    ClipboardCopy.Instance.CopyItems(new List<BaseInstance>()
                                    {
                                        operateForm[0].itemFormCell.itemText
                                    });
                                }
                                else//复制多个cell
                                {
                                    // As in OnCopy, several cells become a standalone table. If no
                                    // cell range is active it returns null and nothing reaches the
                                    // clipboard, yet the cells below are still cleared.
                                    ItemDataForm subForm = CreateItemDataForm(selectedForm);

                                    if (subForm != null)
                                    {
                                        ItemFormComp subFormComp = new ItemFormComp(subForm);
                                        ClipboardCopy.Instance.CopyItems(new List<BaseInstance>()
                                        {
                                            subFormComp
                                        });
                                    }
                                }
                                // Cells are cleared only after the clipboard copy above has taken
                                // their content; merged-cell structure stays, since only cell data
                                // is cleared.
                                operateForm.ForEach(x => x.ClearItemFormCellData());
                                // Emptied cells can need less height, so row heights are
                                // re-measured first. The table is then re-placed with its center
                                // held fixed, so it shrinks evenly instead of from one corner.
                                FormDisplayManager.Instance.RefCellTextHeight(selectedForm);
                                FormDisplayManager.Instance.ReCalcFormPosition(selectedForm,
                                    FormDisplayManager.eFixedFormCorner.CENTER, false, false);
                                // Closing the record after the layout refresh lets undo capture
                                // the final cleared state.
                                FormOperation.EndRecord(record);
                            }
                        }
                    }
                    else
                    {
                        ClipboardCopy.Instance.CutItems();
                    }
                }
            }
        }
        /// <summary>
        ///     粘贴
        /// </summary>
		public override void OnPaste()
        {
            // When either the clipboard content or the selection is null, the final else hands the
            // paste to the base class.
            List<object> clipboardContent = ClipboardManager.Instance.GetClipboardContent();
			List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>()
                .GetSelectedItems();
            if (selectedItems != null && clipboardContent != null)
            {
                // Only a single clipboard entry gets table-specific handling. Several entries go
                // to the base paste at the end of this block.
                if (clipboardContent.Count == 1)
                {
                    //format cell only copy text
                    if (selectedItems.Count > 1
                        || clipboardContent[0] is ClipboardTextData
                        || clipboardContent[0] is ClipboardPasteTextRichData)
                    {
                        // After the base paste, every selected cell is marked as having explicit
                        // bold, italic and color. The form-paste branch below then keeps their
                        // formatting and does not apply the table style over them.
                        base.OnPaste();
                        SetSelectFormCellRichChange();
                        return;
                    }
                    //copy text
                    if (clipboardContent[0] is ItemDataText)
                    {
                        if (Text3DInputUtility.Instance.isFocus)
                        {
                            // The record is built from the currently edited texts, so undo covers
                            // the input's content before the append.
                            UndoRedoItemTextModify record = OnStartRecord(DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText());
                            ItemDataText itemDataText = clipboardContent[0] as ItemDataText;
                            var paragraphInfoList = ParagraphHelper.CloneListParagraph(itemDataText.ParagraphInfo);
                            // The range from 0 to int.MaxValue asks for every character of the
                            // cloned paragraphs, so the whole clipboard text is inserted.
                            Text3DInputUtility.Instance.input.Append( 
                                ParagraphHelper.GetRangeCharInfos(paragraphInfoList, 0,
                                    int.MaxValue));
                            OnEndRecord(record);
                        }
                        else
                        {
                            // Several selected items already went to the base paste above, so at
                            // this point the first selected item is the only one considered.
                            ItemFormComp selectedForm = selectedItems[0] as ItemFormComp;
                            if (selectedForm != null)
                            {
                                var operateForm = selectedForm.GetSelectedFormItemList();
                                if (operateForm != null && operateForm.Count > 0)
                                {
                                    UndoRedoItemTextModify record = OnStartRecord(DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText());
                                    ItemDataText itemDataText = clipboardContent[0] as ItemDataText;
                                    for (int i = 0; i < operateForm.Count; i++)
                                    {
                                        CellData cellData = operateForm[i].cellData;
                                        // The pasted paragraphs replace the cell content
                                        // wholesale, so the three explicit-format flags are reset
                                        // along with it.
                                        cellData.IsSetTextBoldFormat = false;
                                        cellData.IsSetTextItalicFormat = false;
                                        cellData.IsSetTextColor = false;
                                        cellData.CellFillStr.Text.ParagraphInfo = ParagraphHelper.CloneListParagraph(itemDataText.ParagraphInfo);
                                        // The plain Text is rebuilt from the new paragraphs so
                                        // that the string and the paragraph data describe the same
                                        // content.
                                        cellData.CellFillStr.Text.Text = ParagraphHelper.GetText(cellData.CellFillStr.Text.ParagraphInfo);
                                    }
                                    FormDisplayManager.Instance.RefCellTextHeight(selectedForm);
                                    FormDisplayManager.Instance.ReCalcFormPosition(selectedForm,
                                        FormDisplayManager.eFixedFormCorner.CENTER, false, false);
                                    // New text can change row heights and the table position, so
                                    // the selection highlight is redrawn after both.
                                    FormDisplayManager.Instance.ShowFormSelectBehaviour(selectedForm);
                                    OnEndRecord(record);
                                }
                            }
                        }
                        // Returning here keeps text content from also going through the base
                        // paste, even when no table cells were selected.
                        return;
                    }
                    //copy form
                    if (clipboardContent[0] is ItemDataForm)
                    {
                        //paste form to form
                        ItemFormComp oldItemForm = selectedItems[0] as ItemFormComp;
                        // When the target is not a table, this branch returns below without
                        // pasting anything. When it is a table with no active cell range, the base
                        // paste runs instead.
                        if (oldItemForm != null)
                        {
                            PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData oldSelectedData = oldItemForm.FormItemDrag.SelectedCellData;
                            if (oldSelectedData.isSelected)
                            {
                                ItemDataForm copyForm = clipboardContent[0] as ItemDataForm;
                                // The range is normalised so start is at most end. For example,
                                // startCol 4 and endCol 2 give startCol 2 and endCol 4; equal
                                // values stay as they are.
                                int startCol = oldSelectedData.startCol > oldSelectedData.endCol ? oldSelectedData.endCol : oldSelectedData.startCol;
                                int endCol = startCol == oldSelectedData.startCol ? oldSelectedData.endCol : oldSelectedData.startCol;
                                int startRow = oldSelectedData.startRow > oldSelectedData.endRow ? oldSelectedData.endRow : oldSelectedData.startRow;
                                int endRow = startRow == oldSelectedData.startRow ? oldSelectedData.endRow : oldSelectedData.startRow;
                                FormOperation operation = new FormOperation();
                                // The input field is closed before rows or columns are inserted,
                                // so no cell is left being edited while the table changes shape.
                                operation.DeactivateInputField();
                                //修建表格，如果不够则添加
                                //Row
                                if (oldItemForm.FormRowCount < copyForm.FormRowCount + startRow - 1)
                                {
                                    // copyForm.FormRowCount + startRow - 1 is the last target row
                                    // the paste reaches. For example, with a 3-row target and a
                                    // 4-row copy pasted at row 2, it reaches row 5, so 4 + 2 - 3 -
                                    // 1 = 2 rows are inserted below the selection's end row.
                                    operation.InsertMoreRow(oldItemForm, endRow + 1,
                                        copyForm.FormRowCount + startRow - oldItemForm.FormRowCount - 1, endRow,
                                        FormInsertDirection.BOTTOM, false);
                                }
                                //Column
                                if (oldItemForm.FormColumnCount < copyForm.FormColumnCount + startCol - 1)
                                {
                                    // Columns grow the same way. The new columns take the width of
                                    // the selection's end column, read from ColumnWidthList with
                                    // the 1-based endCol shifted to a 0-based index.
                                    operation.InsertMoreCol(oldItemForm, endCol + 1, oldItemForm.itemDataForm.ColumnWidthList[endCol - 1],
                                    copyForm.FormColumnCount + startCol - oldItemForm.FormColumnCount - 1, endCol,
                                    FormInsertDirection.RIGHT, false);
                                }
                                //更新选择列表
                                endCol = startCol + copyForm.FormColumnCount - 1;
                                // The selection is reset to exactly the pasted block, anchored at
                                // the original top-left corner. The original selection's size does
                                // not limit the paste, so a larger copy overwrites cells beyond
                                // it.
                                endRow = startRow + copyForm.FormRowCount - 1;
                                oldItemForm.FormItemDrag.SelectedCellData = new PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData()
                                {
                                    isRightBtnDown = false,
                                    isSelected = true,
                                    startCol = startCol,
                                    startRow = startRow,
                                    endCol = endCol,
                                    endRow = endRow
                                };
                                // This record covers only the cell text written below; the row and
                                // column insertions above happen before it starts.
                                UndoRedoItemTextModify record = OnStartRecord(DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText());
                                // m and k walk the target's 0-based column and row indices from
                                // the selection corner, while n and l walk the copied table from
                                // 0. For example, startCol 2 with a 3-column copy pairs m = 1, 2,
                                // 3 with n = 0, 1, 2.
                                for (int m = startCol - 1, n = 0; m < endCol; m++, n++)
                                {
                                    for (int k = startRow - 1, l = 0; k < endRow; k++, l++)
                                    {
                                        VerticalContentData oldVerticalContent = oldItemForm.VerticalContentDataList[m];
                                        CellData parseCellData = oldVerticalContent.FormCellDataList[k];

                                        VerticalContentData copyVerticalContent = copyForm.VerticalContentDataList[n];
                                        CellData copyCellData = copyVerticalContent.FormCellDataList[l];
                                        // The copied cell's text is cloned before styling, so the
                                        // rich-text tags below are written to the clone and not
                                        // into the clipboard table.
                                        ItemDataText itemDataText = copyCellData.CellFillStr.Text.Clone() as ItemDataText;

                                        // Title-row styling depends on the target row: k == 0 is
                                        // row 1 of the destination table. The bold and color
                                        // values, however, come from the copied table's style.
                                        // Each effect is applied over the whole text only when the
                                        // copied cell had no explicit setting for it, and italic
                                        // is always set to "false".
                                        if (k == 0)
                                        {
                                            if (!copyCellData.IsSetTextBoldFormat)
                                            {
                                                // The bold value is passed as the text of a bool, so
                                                // it is "True" or "False".
                                                SelectionRichEffect.SetSelectionRichEffect(itemDataText.ParagraphInfo,
                                                    PriviZo.FlyingText3D.RichTextTagType.BOLD,
                                                    copyForm.Style.TitleRowTextIsBold.ToString(), 0,
                                                    itemDataText.Text.Length);
                                            }
                                            if (!copyCellData.IsSetTextItalicFormat)
                                            {
                                                SelectionRichEffect.SetSelectionRichEffect(itemDataText.ParagraphInfo,
                                                    PriviZo.FlyingText3D.RichTextTagType.ITALIC,
                                                    "false", 0,
                                                    itemDataText.Text.Length);
                                            }
                                            if (!copyCellData.IsSetTextColor)
                                            {
                                                SelectionRichEffect.SetSelectionRichEffect(itemDataText.ParagraphInfo,
                                                    PriviZo.FlyingText3D.RichTextTagType.COLOR,
                                                    ColorTool.EncodeColor(copyForm.Style.TitleRowTextColor), 0,
                                                    itemDataText.Text.Length);
                                            }
                                        }
                                        else
                                        {
                                            if (!copyCellData.IsSetTextBoldFormat)
                                            {
                                                SelectionRichEffect.SetSelectionRichEffect(itemDataText.ParagraphInfo,
                                                    PriviZo.FlyingText3D.RichTextTagType.BOLD,
                                                    copyForm.Style.OtherRowTextIsBold.ToString(), 0,
                                                    itemDataText.Text.Length);
                                            }
                                            if (!copyCellData.IsSetTextItalicFormat)
                                            {
                                                SelectionRichEffect.SetSelectionRichEffect(itemDataText.ParagraphInfo,
                                                    PriviZo.FlyingText3D.RichTextTagType.ITALIC,
                                                    "false", 0,
                                                    itemDataText.Text.Length);
                                            }
                                            if (!copyCellData.IsSetTextColor)
                                            {
                                                SelectionRichEffect.SetSelectionRichEffect(itemDataText.ParagraphInfo,
                                                    PriviZo.FlyingText3D.RichTextTagType.COLOR,
                                                    ColorTool.EncodeColor(copyForm.Style.OtherRowTextColor), 0,
                                                    itemDataText.Text.Length);
                                            }
                                        }

                                        // The explicit-format flags travel with the content, so
                                        // the pasted cells keep the same status for later pastes
                                        // and style resets.
                                        parseCellData.IsSetTextBoldFormat = copyCellData.IsSetTextBoldFormat;
                                        parseCellData.IsSetTextItalicFormat = copyCellData.IsSetTextItalicFormat;
                                        parseCellData.IsSetTextColor = copyCellData.IsSetTextColor;
                                        // The styled clone is turned into a TextInfo and copied
                                        // into the existing target cell, so the cell object and
                                        // its place in the table stay the same.
                                        parseCellData.CellFillStr.Text.CopyFrom(TextInfo.ParseTextInfo(itemDataText));                                       
                                    }
                                }
                                // Heights are re-measured before the table is re-placed around its
                                // center and the selection is redrawn. The record closes last so
                                // that it captures the final state.
                                FormDisplayManager.Instance.RefCellTextHeight(oldItemForm);
                                FormDisplayManager.Instance.ReCalcFormPosition(oldItemForm,FormDisplayManager.eFixedFormCorner.CENTER, false, false);
                                FormDisplayManager.Instance.ShowFormSelectBehaviour(oldItemForm);
                                OnEndRecord(record);
                            }
                            else
                            {
                                base.OnPaste();
                            }
                        }
                        return;
                    }
                    base.OnPaste();
                    return;
                }
                base.OnPaste();
            }
            else
            {
                base.OnPaste();
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        // 清除内容
        protected override void OnDelete()
        {
            // Nothing is handled here while a text input has focus.
            if (!Text3DInputUtility.Instance.isFocus)
            {
                bool needDelete = false;
                // CollectEditItemText maps each item to the text objects currently being edited in
                // it.
                Dictionary<BaseInstance, List<ItemText>> editItemTexts = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
                // The cell-clearing path runs only when exactly one item is collected and it is a
                // table with an active cell range. Every other case, including a table whose cells
                // are not selected, falls to the base delete.
                if (editItemTexts.Count == 1)
                {
                    // When the single collected item is not a table, the cast gives null and the
                    // base delete runs.
                    ItemFormComp itemFormComp = editItemTexts.ElementAt(0).Key as ItemFormComp;
                    if (itemFormComp != null && itemFormComp.FormItemDrag.SelectedCellData.isSelected)
                    {
                        if (editItemTexts != null && editItemTexts.Count > 0)
                        {
                            UndoRedoItemTextModify record = OnStartRecord(editItemTexts);
                            foreach (KeyValuePair<BaseInstance, List<ItemText>> itemText in editItemTexts)
                            {
                                if (itemText.Value != null)
                                {
                                    // Both the paragraphs and the plain string are emptied because
                                    // the text keeps them as separate data.
                                    itemText.Value.ForEach(x =>
                                    {
                                        x.itemDataText.ParagraphInfo.Clear();
                                        x.Text = string.Empty;
                                    });
                                }
                            }
                            // The emptied texts are pushed back through the text selection before
                            // the record closes, so undo sees them as they now are.
                            DependencyInjection.Container.Resolve<TextSelection>().UpdateItemTextConainter(editItemTexts);
                            OnEndRecord(record);
                            // needDelete stops the base delete from also running on the table as a
                            // whole.
                            needDelete = true;
                        }
                    }
                }
                if (!needDelete)
                {
                    base.OnDelete();
                }
            }
        }
        #region Inupt Filed Keyboard Support

        /// <summary>
        /// expansion select cell size
        /// </summary>
        /// <param name="addColumn"></param>
        /// <param name="addRow"></param>
        private void ExpansionSelectCell(int addColumn, int addRow)
        {
            // The selection's start corner stays as the anchor and only the end corner moves by
            // the given step. This works only when exactly one table is selected.
            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>()
                .GetSelectedItems();
            if (selectedItems != null && selectedItems.Count == 1)
            {              
                ItemFormComp selectedForm = selectedItems[0] as ItemFormComp;

                if (selectedForm != null && selectedForm.FormItemDrag != null)
                {
                    PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData selectData = selectedForm.FormItemDrag.SelectedCellData;               
                    selectData.endCol += addColumn;
                    selectData.endRow += addRow;
                    
                    // The end corner is clamped into 1 to the column and row counts. For example,
                    // endCol 5 in a 5-column table plus 1 gives 6, which is clamped back to 5.
                    selectData.endCol = Mathf.Max(1, selectData.endCol);
                    selectData.endCol = Mathf.Min(selectedForm.FormColumnCount, selectData.endCol);
                    selectData.endRow = Mathf.Max(1, selectData.endRow);
                    selectData.endRow = Mathf.Min(selectedForm.FormRowCount, selectData.endRow);

                    // Held at the table's edge, the one typed cell keeps its typing and its text selection.
                    if (Text3DInputUtility.Instance.isFocus && selectData.endCol == selectedForm.FormItemDrag.SelectedCellData.endCol
                        && selectData.endRow == selectedForm.FormItemDrag.SelectedCellData.endRow)
                    {
                        return;
                    }

                    // The grown selection is stored and its highlight redrawn.
                    selectedForm.FormItemDrag.SelectedCellData = selectData;      
                    FormDisplayManager.Instance.ShowFormSelectBehaviour(selectedForm);

                    // If the range has collapsed to a single cell, for example by shrinking back
                    // onto the anchor, that cell's text input opens. The 1-based start values are
                    // bounds-checked before being shifted to list indices.
                    if (selectData.startCol == selectData.endCol 
                        && selectData.startRow == selectData.endRow)
                    {
                        if (selectedForm.VerticalContentList.Count >= selectData.startCol
                            && selectData.startCol > 0)
                        {
                            VerticalContent curContent = selectedForm.VerticalContentList[selectData.startCol - 1];
                            if (curContent.FormItemList.Count >= selectData.startRow
                                && selectData.startRow > 0)
                            {
                                FormDisplayManager.Instance.ShowTextInput(curContent.FormItemList[selectData.startRow - 1]);
                            }
                        }                      
                    }
                }
            }
        }
        /// <summary>
        /// Holds the frame number of the last caret move in the focused text input. A value of 0
        /// means no caret move has been seen yet.
        /// </summary>
        private int _inputCaretChangeFrameCount = 0;
        /// <summary>
        /// Subscribed in OnEnable. It records only the frame, because MoveCell needs just to know
        /// whether the same key already moved the caret this frame.
        /// </summary>
        private void OnInputTextCaretPositonChange(int position)
        {
            _inputCaretChangeFrameCount = Time.frameCount;
        }

        /// <summary>
        /// Moves a single-cell selection one step and collapses a larger selection to one cell
        /// beside it. It wraps at the table's edges, and with a focused input it leaves the cell
        /// only when the caret is already at the edge of the text in that direction.
        /// </summary>
        private void MoveCell(int addColumn, int addRow)
        {
            // If the caret moved in this frame, the arrow key was used inside the text and the
            // selection does not change.
            if (_inputCaretChangeFrameCount == Time.frameCount)
            {
                return;
            }

            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>()
                .GetSelectedItems();
            if (selectedItems != null && selectedItems.Count == 1)
            {
                ItemFormComp selectedForm = selectedItems[0] as ItemFormComp;

                // Only a single selected table with an active cell range is moved.
                if (selectedForm != null && selectedForm.FormItemDrag != null
                    && selectedForm.FormItemDrag.SelectedCellData.isSelected)
                {
                    PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData selectData = selectedForm.FormItemDrag.SelectedCellData;

                    bool needMove = true;
                    int oStartCol = selectData.startCol;
                    int oStartRow = selectData.startRow;
                    // The caret check applies only to a one-cell selection that is being edited; a
                    // multi-cell selection always moves.
                    if (selectData.startCol == selectData.endCol
                        && selectData.startRow == selectData.endRow)
                    {
                        if (Text3DInputUtility.Instance.isFocus)
                        {
                            FlyingText3DInput input = Text3DInputUtility.Instance.input;
                            // While text is selected in the input, arrows act on that selection
                            // and never leave the cell.
                            if (input.hasSelection)
                            {
                                needMove = false;
                            }
                            else
                            {
                                // Every caller passes a step on one axis only. Right leaves only
                                // from the end of the text and Left only from position 0. Down
                                // leaves from the last line, or when there are no line infos, and
                                // Up only from the first line.
                                if (addColumn > 0)
                                {
                                    needMove = input.selectionAnchorPosition == input.text.Length;
                                }
                                else if (addColumn < 0)
                                {
                                    needMove = input.selectionAnchorPosition == 0;
                                }

                                if (addRow > 0)
                                {
                                    needMove = input.textInfo.lineInfos.Count == 0 
                                        || input.CaretWordInfo.lineIndex == input.textInfo.lineInfos.Count - 1;
                                }
                                else if (addRow < 0)
                                {
                                    needMove = input.CaretWordInfo.lineIndex == 0;
                                }
                            }
                        }
                    }

                    if (needMove)
                    {
                        // A multi-cell selection collapses from its far edge in the direction of
                        // travel. For example, columns 2 to 4 with Right give column 5, and with
                        // Left give column 1.
                        int minCol = Mathf.Min(selectData.startCol, selectData.endCol);
                        int maxCol = Mathf.Max(selectData.startCol, selectData.endCol);
                        int minRow = Mathf.Min(selectData.startRow, selectData.endRow);
                        int maxRow = Mathf.Max(selectData.startRow, selectData.endRow);
                        // Only forward moves set isMoveCaret, so the caret is reset to the start
                        // of the text only when moving right or down.
                        bool isMoveCaret = false;


                        int nCol = minCol;
                        int nRow = minRow;
                        if (addColumn > 0)
                        {
                            nCol = maxCol + addColumn;

                            // Moving right past the last column, when not on the last row, wraps
                            // to column 1 of the next row. For example, in a 3-column table, Right
                            // from column 3 of row 1 gives column 1 of row 2. On the last row nCol
                            // stays out of range and is clamped back later.
                            if (nCol > selectedForm.FormColumnCount && nRow < selectedForm.FormRowCount)
                            {
                                nCol = 1;
                                nRow++;
                            }

                            isMoveCaret = nRow <= selectedForm.FormRowCount; 
                            selectData.startCol = selectData.endCol = nCol;
                        }
                        else if (addColumn < 0)
                        {
                            nCol = minCol + addColumn;
                            // Moving left from column 1, when not on row 1, wraps to the last
                            // column of the row above. From the very first cell nCol becomes 0 and
                            // is clamped back to 1.
                            if (nCol < 1 && nRow > 1)
                            {
                                nCol = selectedForm.FormColumnCount;
                                nRow--;
                            }

                            selectData.startCol = selectData.endCol = nCol;
                        }

                        if (addRow > 0)
                        {
                            nRow = maxRow + addRow;

                            // Vertical moves wrap by column. Down past the last row goes to row 1
                            // of the next column, unless the current column is the last one.
                            if (nRow > selectedForm.FormRowCount && nCol < selectedForm.FormColumnCount)
                            {
                                nRow = 1;
                                nCol++;
                            }

                            isMoveCaret = nCol <= selectedForm.FormColumnCount;
                            
                            selectData.startRow = selectData.endRow = nRow;
                        }
                        else if (addRow < 0)
                        {
                            nRow = minRow + addRow;
                            // Up from row 1, when not in column 1, goes to the last row of the
                            // previous column.
                            if (nRow < 1 && nCol > 1)
                            {
                                nRow = selectedForm.FormRowCount;
                                nCol--;
                            }

                            selectData.startRow = selectData.endRow = nRow;
                        }

                        // Clamping keeps both indices within 1 to the counts. For example, Right
                        // from the last cell gives column count + 1, which is clamped back so the
                        // start corner does not change.
                        nCol = Mathf.Max(1, nCol);
                        nCol = Mathf.Min(selectedForm.FormColumnCount, nCol);
                        selectData.startCol = selectData.endCol = nCol;
                        
                        nRow = Mathf.Max(1, nRow);
                        nRow = Mathf.Min(selectedForm.FormRowCount, nRow);
                        selectData.startRow = selectData.endRow = nRow;

                        selectedForm.FormItemDrag.SelectedCellData = selectData;                                               
                        // Display and input are refreshed only when the start corner actually
                        // moved, so pressing an arrow at the table's edge changes nothing visible.
                        if (oStartCol != selectData.startCol || oStartRow != selectData.startRow)
                        {
                            FormDisplayManager.Instance.ShowFormSelectBehaviour(selectedForm);

                            if (selectData.startCol == selectData.endCol
                            && selectData.startRow == selectData.endRow)
                            {
                                if (selectedForm.VerticalContentList.Count >= selectData.startCol
                                    && selectData.startCol > 0)
                                {
                                    VerticalContent curContent = selectedForm.VerticalContentList[selectData.startCol - 1];
                                    if (curContent.FormItemList.Count >= selectData.startRow
                                        && selectData.startRow > 0)
                                    {
                                        FormDisplayManager.Instance.ShowTextInput(curContent.FormItemList[selectData.startRow - 1]);
                                        // After a forward move into a new cell that gets the
                                        // focused input, the text is refreshed and the caret
                                        // placed at its start. Further presses of Right or Down
                                        // then begin from the beginning of that cell.
                                        if (isMoveCaret && Text3DInputUtility.Instance.isFocus)
                                        {
                                            Text3DInputUtility.Instance.input.RefreshTextString();
                                            Text3DInputUtility.Instance.input.MoveTextStart(false);
                                        }
                                    }
                                }
                            }
                        }           
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Marks every selected cell of each selected table as having explicit bold, italic and
        /// color. OnPaste calls it after a base text paste, and the form-paste branch applies the
        /// table style only to cells where these flags are false.
        /// </summary>
        private void SetSelectFormCellRichChange()
        {
            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (selectedItems != null)
            {
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    var selectForm = selectedItems[i] as ItemFormComp;
                    if (selectForm != null)
                    {
                        var operateForm = selectForm.GetSelectedFormItemList();
                        if (operateForm != null && operateForm.Count > 0)
                        {
                            for (int j = 0; j < operateForm.Count; j++)
                            {
                                operateForm[j].cellData.IsSetTextBoldFormat = true;
                                operateForm[j].cellData.IsSetTextItalicFormat = true;
                                operateForm[j].cellData.IsSetTextColor = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets text formatting under a single undo record. With a focused input, only the
        /// selected characters of the focused field are reset. Otherwise each text is reset in
        /// full. Table cells return to their table's style (RowId 1 counts as the title row), and
        /// other texts return to the plain rich-text defaults.
        /// </summary>
        protected override void ClearStyle()
        {
            Dictionary<BaseInstance, List<ItemText>> itemText = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
            UndoRedoItemTextModify record = OnStartRecord(itemText);

            if (Text3DInputUtility.Instance.isFocus)
            {
                for (int i = 0; i < itemText.Count; i++)
                {
                    // Table items are reset cell by cell from their selected cell list, not from
                    // the collected text list, so that each cell gets its row's style.
                    if (itemText.ElementAt(i).Key is ItemFormComp)
                    {
                        ItemFormComp selectForm = itemText.ElementAt(i).Key as ItemFormComp;
                        var operateForm = selectForm.GetSelectedFormItemList();
                        if (operateForm != null && operateForm.Count > 0)
                        {
                            foreach (var formNode in operateForm)
                            {
                                FlyingText3DInput field = formNode.itemFormCell.itemText.Root
                                    ?.GetComponent<FlyingText3DInput>();
                                if (field != null && field.IsFocus)
                                {

                                    // Only the field that has focus is affected, and only the
                                    // characters between the selection anchor and the focus
                                    // position.
                                    ResetFormTextRichEffect(ParagraphHelper.GetRangeCharInfos(field.ParagraphInfo, 
                                        field.selectionAnchorPosition, field.selectionFocusPosition), formNode.RowId == 1, selectForm.Style);
                                }
                            }
                        }
                    }
                    else
                    {
                        List<PriviZo.FlyingText3D.ItemText.ItemText> itemTexts = itemText.ElementAt(i).Value;
                        for (int j = 0; j < itemTexts.Count; j++)
                        {
                            ItemText curItemText = itemTexts[j];
                            if (curItemText == null)
                                continue;
                            FlyingText3DInput field = curItemText.Root?.GetComponent<FlyingText3DInput>();
                            if (field != null && field.IsFocus)
                            {
                                ResetAllRichEffect(ParagraphHelper.GetRangeCharInfos(field.ParagraphInfo,
                                    field.selectionAnchorPosition, field.selectionFocusPosition));
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < itemText.Count; i++)
                {
                    if (itemText.ElementAt(i).Key is ItemFormComp)
                    {
                        ItemFormComp selectForm = itemText.ElementAt(i).Key as ItemFormComp;
                        var operateForm = selectForm.GetSelectedFormItemList();
                        if (operateForm != null && operateForm.Count > 0)
                        {
                            foreach (var formNode in operateForm)
                            {
                                ItemText curItemText = formNode.itemFormCell.itemText;
                                ResetFormTextRichEffect(ParagraphHelper.GetRangeCharInfos(curItemText.ParagraphInfo, 
                                    0, curItemText.Text.Length), formNode.RowId == 1, selectForm.Style);
                            }
                        }
                    }
                    else
                    {
                        List<PriviZo.FlyingText3D.ItemText.ItemText> itemTexts = itemText.ElementAt(i).Value;
                        for (int j = 0; j < itemTexts.Count; j++)
                        {
                            ItemText curItemText = itemTexts[j];
                            if (curItemText == null)
                                continue;

                            // Outside a table, the item's own rich info returns to its defaults as
                            // well as each character's formatting.
                            curItemText.RichInfo.SetDefautValue();
                            ResetAllRichEffect(ParagraphHelper.GetRangeCharInfos(curItemText.ParagraphInfo, 
                                0, curItemText.Text.Length));                            
                        }
                    }
                }
            }
            OnEndRecord(0, itemText, record);

            // The clear-style event is raised after the record closes, so its listeners see the
            // reset text.
            Text3DUtility.onClearTextStyle.Invoke();
        }
        /// <summary>
        /// Resets each character and then applies the table's defaults: the form default size, and
        /// a font chosen by character code. Codes below 256, such as 'A' (65), use Calibri, and
        /// higher codes, such as CJK characters, use FormSetting.DefaultFont. Bold and fill color
        /// come from the title-row or other-row style values. A null list is ignored.
        /// </summary>
        private void ResetFormTextRichEffect(List<CharInfo> charInfos, bool isTitleRow, FormStyle formStyle)
        {
            if (charInfos != null)
            {
                for (int i = 0; i < charInfos.Count; i++)
                {
                    CharInfo charInfo = charInfos[i];
                    charInfo.ResetRichInfo();
                    charInfo.size = FormSetting.DefaultFontSize;

                    if (charInfo.charStr < 256)
                    {
                        charInfo.fontFamilyName = "Calibri";
                    }
                    else
                    {
                        charInfo.fontFamilyName = FormSetting.DefaultFont;
                    }

                    if (isTitleRow)
                    {
                        charInfo.isBold = formStyle.TitleRowTextIsBold;
                        charInfo.richInfo.textFilling.color = formStyle.TitleRowTextColor;
                    }
                    else
                    {
                        charInfo.isBold = formStyle.OtherRowTextIsBold;
                        charInfo.richInfo.textFilling.color = formStyle.OtherRowTextColor;
                    }
                }
            }
        }
        #region ItemForm 剪切复制
        /// <summary>
        /// Builds a standalone table from the selected cell range, widened so that merged cells are
        /// not cut in half. It returns null when no table is given or it has no active cell range.
        /// </summary>
        private ItemDataForm CreateItemDataForm(ItemFormComp oldItemForm)
        {
            if (oldItemForm != null)
            {

                PriviZo.Form.Drag.FormItemDrag.SelectedItemCellData currentSelectedData = oldItemForm.FormItemDrag.SelectedCellData;

                if (currentSelectedData.isSelected)
                {
                    // The range is normalised so start is at most end. For example, rows 5 to 2
                    // give startRow 2 and endRow 5.
                    int startCol = currentSelectedData.startCol >= currentSelectedData.endCol ? currentSelectedData.endCol : currentSelectedData.startCol;
                    int endCol = startCol == currentSelectedData.endCol ? currentSelectedData.startCol : currentSelectedData.endCol;

                    int startRow = currentSelectedData.startRow >= currentSelectedData.endRow ? currentSelectedData.endRow : currentSelectedData.startRow;
                    int endRow = startRow == currentSelectedData.endRow ? currentSelectedData.startRow : currentSelectedData.endRow;

                    int oStartCol = startCol;
                    int oEndCol = endCol;
                    int oStartRow = startRow;
                    int oEndRow = endRow;

                    int needAddStartCol = 0;
                    int needAddStartRow = 0;

                    // A nonzero FatherRow or FatheCol is used as the 1-based row or column of the
                    // cell that owns a merge, and it pulls the copy's start up or left. A nonzero
                    // ContiansAddRow or ContiansAddColumn counts extra rows or columns spanned and
                    // pushes the end down or right. For example, a cell at row index 2 (row 3)
                    // with ContiansAddRow 2 extends the end to at least row 5.
                    for (int col = startCol - 1; col < endCol; col++)
                    {
                        for (int row = startRow - 1; row < endRow; row++)
                        {
                            CellData curData = oldItemForm.VerticalContentDataList[col].FormCellDataList[row];

                            if (curData.FatherRow != 0)
                            {
                                if (oStartRow > curData.FatherRow)
                                {
                                    oStartRow = curData.FatherRow;
                                }
                            }
                            if (curData.FatheCol != 0)
                            {
                                if (oStartCol > curData.FatheCol)
                                {
                                    oStartCol = curData.FatheCol;
                                }
                            }

                            if (curData.ContiansAddRow != 0)
                            {
                                if ((curData.ContiansAddRow + (row + 1)) > oEndRow)
                                {
                                    oEndRow = curData.ContiansAddRow + row + 1;
                                }
                            }


                            if (curData.ContiansAddColumn != 0)
                            {
                                if ((curData.ContiansAddColumn + (col + 1)) > oEndCol)
                                {
                                    oEndCol = curData.ContiansAddColumn + col + 1;
                                }
                            }
                        }
                    }

                    // These offsets renumber merge-owner references for the new table. For
                    // example, with oStartRow 3 the offset is 2, so a FatherRow of 4 becomes 2.
                    needAddStartCol = oStartCol - 1;
                    needAddStartRow = oStartRow - 1;
                    ItemDataForm copyForm = new ItemDataForm();
                    copyForm.Style = oldItemForm.itemDataForm.Style.Clone() as FormStyle;


                    // Columns form the outer loop. Row heights and the LimitHeightForStr entries
                    // are added only during the first column's pass, so each row contributes
                    // exactly one entry.
                    for (int col = oStartCol - 1; col < oEndCol; col++)
                    {
                        copyForm.ColumnWidthList.Add(oldItemForm.itemDataForm.ColumnWidthList[col]);
                        VerticalContentData curContent = new VerticalContentData();
                        copyForm.VerticalContentDataList.Add(curContent);
                        for (int row = oStartRow - 1; row < oEndRow; row++)
                        {
                            if (col == oStartCol - 1)
                            {
                                copyForm.RowHeightList.Add(oldItemForm.itemDataForm.RowHeightList[row]);
                                copyForm.LimitHeightForStr.Add(oldItemForm.itemDataForm.LimitHeightForStr[row]);
                            }
                            CellData oldCellData = oldItemForm.itemDataForm.VerticalContentDataList[col].FormCellDataList[row];
                            // Each cell is cloned before its references are shifted, so the source
                            // table keeps its own numbering.
                            CellData newCellDataConteiner = oldCellData.Clone() as CellData;

                            if (newCellDataConteiner.FatherRow != 0)
                            {
                                newCellDataConteiner.FatherRow -= needAddStartRow;
                            }
                            if (newCellDataConteiner.FatheCol != 0)
                            {
                                newCellDataConteiner.FatheCol -= needAddStartCol;
                            }

                            curContent.FormCellDataList.Add(newCellDataConteiner);
                        }
                    }
                    // The counts are taken from the lists just filled, so they match the copied
                    // block exactly.
                    copyForm.FormRowCount = copyForm.RowHeightList.Count;
                    copyForm.FormColumnCount = copyForm.ColumnWidthList.Count;

                    return copyForm;
                }
            }
            return null;
        }
        /// <summary>
        /// True when either Shift key is among the keys held for this event.
        /// </summary>
        private bool HasShift(KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo.keys.Contains(KeyCode.LeftShift) || eventinfo.keys.Contains(KeyCode.RightShift))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when either Control key is among the keys held for this event.
        /// </summary>
        private bool HasCtrl(KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo.keys.Contains(KeyCode.LeftControl) || eventinfo.keys.Contains(KeyCode.RightControl))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
