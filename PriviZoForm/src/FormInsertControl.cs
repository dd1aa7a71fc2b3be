/*
 * Edits the structure and look of the table form held in
 * FormDisplayManager.Instance.CurrentEditeForm: deleting and inserting rows and columns,
 * destroying the whole table, coloring and fading cells, and testing whether the mouse is over the
 * table border. Cells are stored column by column in VerticalContentDataList, each column holding
 * one CellData per row. A merged block is an anchor cell whose ContiansAddColumn and
 * ContiansAddRow count the extra columns and rows it covers, while each covered cell stores the
 * 1-based anchor position in FatheCol and FatherRow, with 0 meaning not covered. Delete and insert
 * first widen the drag selection to whole merged blocks through GetColumnCtains or GetRowCtains,
 * then rewrite spans and anchor pointers, add or remove list entries, and finally refresh text
 * heights, lay the form out again and focus a cell. DeactivateInputField closes open text input
 * around each structural change.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using PriviZo.Form.Drag;
using PriviZo.Form.Events;

namespace PriviZo.Form
{
    /// <summary>
    /// Implements IFormAction by reading the current selection from the form's FormItemDrag and
    /// changing the form's data lists in place; selection coordinates are 1-based, and list indexes
    /// are those values minus one.
    /// </summary>
    [System.Obsolete("Please don't use this.")]
    public class FormInsertControl : IFormAction
    {
        /// <summary>
        /// Border RectTransforms of the form held in _currentForm, cached by IsMouseOnFormBorder
        /// and rebuilt when the selected form changes or the first cached entry has been destroyed.
        /// </summary>
        private List<RectTransform> _listFormBorderRectTrans = new List<RectTransform>();
        private bool isFirstRecorded = false;
        /// <summary>
        /// The form whose borders are cached in _listFormBorderRectTrans; comparing against it
        /// tells IsMouseOnFormBorder when to rebuild the cache.
        /// </summary>
        private ItemFormComp _currentForm = null;
        /// <summary>
        /// Deletes every column touched by the selection, widened to whole merged blocks, then puts
        /// text input on the top cell of the column now at the deleted position. Selecting columns
        /// 2 to 3 of a five-column table removes both and focuses the new column 2.
        /// </summary>
        public void DeleteColumn()
        {

            ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
            if (null == itemForm)
            {
                Debug.LogError("当前选中的ItemFormComp未赋值");
                return;
            }
            int startCol = 0;
            int delNum = 0;
            GetColumnCtains(ref startCol, ref delNum, itemForm);
            if (!itemForm.FormItemDrag.SelectedCellData.isSelected)
            {
                return;
            }

            // Removing as many columns as the table has would leave nothing, so the whole form is
            // destroyed instead, for example a selection widened to 4 columns in a 4-column table.
            if(delNum >= itemForm.itemDataForm.ColumnWidthList.Count)
            {
                DeleteTable();
                return;
            }
            DelColData(itemForm, startCol, delNum);
            // After removal the old startCol may lie past the last column, as when the rightmost
            // columns were deleted, so it is pulled back to keep the index below in range.
            // Deleting columns 4 to 5 of five leaves three, and focus goes to column 3.
            if(startCol > itemForm.itemDataForm.ColumnWidthList.Count)
            {
                startCol = itemForm.itemDataForm.ColumnWidthList.Count;
            }
            // Focus goes to the top row of that column.
            VerticalContent verticalContent = itemForm.VerticalContentList[startCol - 1];
            FormItem formItem = verticalContent.FormItemList[0];
            if (null != formItem)
            {
                // The input-state event is raised with false only when something subscribes, and
                // the text input then opens on formItem after a 0.5 second DOTween delayed call
                // rather than at once.
                if (null != FormEventManager.Instance.SetIsInputingEvent)
                {
                    FormEventManager.Instance.SetIsInputingEvent(false);
                }
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    FormDisplayManager.Instance.ShowTextInput(formItem);
                });
            }
        }
        /// <summary>
        /// Turns the current selection into a 1-based first column and a column count that cover
        /// every merged block the selection cuts, through SetItemColSelect. With startCol 2 and
        /// endCol widened to 4, containsColNum is 4 - 2 + 1 = 3.
        /// </summary>
        public static void GetColumnCtains(ref int startCol, ref int containsColNum, ItemFormComp itemForm)
        {
            FormItemDrag.SelectedItemCellData selectedData = itemForm.FormItemDrag.SelectedCellData;
            // If nothing is selected, the ref values stay as the caller set them. Callers pass 0
            // and then return, as there is no column to work on.
            if (!selectedData.isSelected)
                return;
            startCol = selectedData.startCol;
            int endCol = startCol;
            int x = selectedData.startCol;
            int y = selectedData.startRow;
            int toX = selectedData.endCol;
            int toY = selectedData.endRow;
            SetItemColSelect(itemForm, ref startCol, ref endCol, x, y, toX, toY);
            containsColNum = endCol - startCol + 1;
        }
        /// <summary>
        /// Widens a selection rectangle horizontally so its edges do not cut through merged blocks,
        /// writing the 1-based result into startCol and endCol.
        /// </summary>
        public static void SetItemColSelect(ItemFormComp itemForm, ref int startCol, ref int endCol, int startSelectCol, int startSelectRow, int endSelectCol, int endSelectRow)
        {
            // Normalizes the drag so fromX <= toX and fromY <= toY whichever corner the drag began
            // at; a drag from column 5 back to column 2 gives fromX 2 and toX 5.
            int fromX = startSelectCol > endSelectCol ? endSelectCol : startSelectCol;
            int toX = fromX == startSelectCol ? endSelectCol : startSelectCol;
            int fromY = startSelectRow > endSelectRow ? endSelectRow : startSelectRow;
            int toY = fromY == startSelectRow ? endSelectRow : startSelectRow;
            startCol = fromX;
            endCol = toX;
            // Each selected row is checked at the left and right edge columns. On the first row
            // the value is set outright; on later rows the left edge only moves to a larger anchor
            // column and the right edge only moves to a smaller end column.
            for (int i = fromY - 1; i < toY; i++)
            {
                CellData formCellData = itemForm.VerticalContentDataList[fromX - 1].FormCellDataList[i];
                // A covered cell on the left edge moves startCol to its anchor column FatheCol.
                if (formCellData.FatheCol != 0)
                {
                    if (i == fromY - 1)
                        startCol = formCellData.FatheCol;
                    else if (startCol < formCellData.FatheCol)
                    {
                        startCol = formCellData.FatheCol;
                    }
                }
                CellData formCellData2 = itemForm.VerticalContentDataList[toX - 1].FormCellDataList[i];
                int tempCol = toX;
                // The right edge becomes the last column of the block holding the edge cell: for a
                // covered cell, its anchor's column plus the anchor's ContiansAddColumn; otherwise
                // toX plus the cell's own span. An anchor at column 3 with ContiansAddColumn 2
                // gives 5.
                if (formCellData2.FatheCol != 0)
                {
                    CellData formCellData3 =
                        itemForm.VerticalContentDataList[formCellData2.FatheCol - 1].FormCellDataList[
                            formCellData2.FatherRow - 1];
                    tempCol = formCellData2.FatheCol + formCellData3.ContiansAddColumn;
                }
                else
                {
                    tempCol = toX + formCellData2.ContiansAddColumn;
                }

                if (i == fromY - 1)
                {
                    endCol = tempCol;
                }
                else if (endCol > tempCol)
                {
                    endCol = tempCol;
                }
            }
        }

        /// <summary>
        /// Removes delNum columns starting at 1-based startCol. Per row it first shortens merges
        /// entering the range from the left, then hands merges that leave the range on the right to
        /// a new anchor, and only then removes widths and column entries and shifts anchor columns,
        /// because the split step reads cells by their pre-removal indexes.
        /// </summary>
        public void DelColData(ItemFormComp itemForm, int startCol, int delNum)
        {
            for (int row = 0; row < itemForm.FormRowCount; row++)
            {
                if (startCol > 1)
                {
                    // A cell just left of the deleted range that spans into it loses delNum
                    // columns of span. A shorter span ends inside the range and drops to 0.
                    CellData formCellData = itemForm.VerticalContentDataList[startCol - 2].FormCellDataList[row];
                    if (formCellData.ContiansAddColumn >= delNum)
                    {
                        formCellData.ContiansAddColumn -= delNum;
                    }
                    else
                    {
                        formCellData.ContiansAddColumn = 0;
                    }
                }
                // Only cells inside the deleted range are examined; one whose span reaches past
                // the range's last column owns a merge that must survive the deletion.
                for (int col = startCol - 1; col < startCol + delNum - 1; col++)
                {
                    CellData formCellData = itemForm.VerticalContentDataList[col].FormCellDataList[row];
                    // col is 0-based, so col + ContiansAddColumn + 1 is the 1-based last column
                    // the cell covers, compared with startCol + delNum - 1, the last deleted
                    // column.
                    if (formCellData.ContiansAddColumn + col + 1 > startCol + delNum - 1)
                    {
                        // x runs over the 0-based indexes of the merge's columns right of the
                        // range, and delRow over the rows the merge covers.
                        for (int x = startCol + delNum - 1; x <= col + formCellData.ContiansAddColumn; x++)
                        {
                            for (int delRow = row; delRow <= row + formCellData.ContiansAddRow; delRow++)
                            {
                                CellData formCellDataDel = itemForm.VerticalContentDataList[x].FormCellDataList[delRow];
                                // The top cell in the first column after the range becomes the new
                                // anchor, keeping the old row span and the columns that remain.
                                // Example: startCol 2, delNum 1, a cell at index 1 spanning 2
                                // extra columns (columns 2 to 4) leaves an anchor at index 2 with
                                // span 1 + 2 + 1 - 3 = 1.
                                if (delRow == row && x == startCol + delNum - 1)
                                {
                                    itemForm.VerticalContentDataList[x].FormCellDataList[delRow].ContiansAddColumn =
                                        col + formCellData.ContiansAddColumn + 1 - (startCol + delNum);
                                    formCellDataDel.ContiansAddRow = formCellData.ContiansAddRow;
                                    formCellDataDel.FatheCol = 0;
                                    formCellDataDel.FatherRow = 0;
                                }
                                else
                                {
                                    // Other surviving cells of the block point at column startCol,
                                    // which is where the new anchor lands once the delNum columns
                                    // before it are removed.
                                    formCellDataDel.FatheCol = startCol;
                                }
                            }
                        }
                    }
                }

            }
            // Each removal is at the same index because later entries slide down into it.
            for (int i = 0; i < delNum; i++)
            {
                itemForm.itemDataForm.ColumnWidthList.RemoveAt(startCol - 1);
                VerticalContentData verticalContent = itemForm.itemDataForm.VerticalContentDataList[startCol - 1];
                itemForm.VerticalContentDataList.Remove(verticalContent);
            }
            itemForm.FormColumnCount -= delNum;
            // Anchors at column startCol + delNum or later move left by delNum to match their new
            // positions; an anchor at column 5 becomes column 3 when columns 2 to 3 are removed.
            for (int col = startCol - 1; col < itemForm.FormColumnCount; col++)
            {
                for (int row = 0; row < itemForm.FormRowCount; row++)
                {
                    CellData shiftCellData = itemForm.VerticalContentDataList[col].FormCellDataList[row];
                    if (shiftCellData.FatheCol >= startCol + delNum)
                    {
                        shiftCellData.FatheCol -= delNum;
                    }
                }
            }
            // With the data in place, text heights are recomputed, text input is closed and the
            // form is laid out again with its upper-left corner held fixed.
            FormDisplayManager.Instance.RefCellTextHeight(itemForm);
            DeactivateInputField();
            FormDisplayManager.Instance.ReCalcFormPosition(itemForm, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, true);
        }

        /// <summary>
        /// Row counterpart of DeleteColumn: widens the selection to whole merged rows, deletes them
        /// or the whole table, and focuses the first-column cell at the deleted row position.
        /// </summary>
        public void DeleteRow()
        {
            ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
            if (null == itemForm)
            {
                Debug.LogError("当前选中的ItemFormComp未赋值");
                return;
            }
            int startRow = 0;
            int delNum = 0;
            GetRowCtains(ref startRow, ref delNum, itemForm);

            // When the widened rows cover the whole table the form is destroyed instead.
            if (delNum >= itemForm.FormRowCount)
            {
                DeleteTable();
                return;
            }
            DelRowData(itemForm, startRow, delNum);
            // Clamped as in DeleteColumn: deleting the last two of five rows leaves three and
            // focuses row 3.
            if (startRow > itemForm.itemDataForm.RowHeightList.Count)
            {
                startRow = itemForm.itemDataForm.RowHeightList.Count;
            }
            VerticalContent verticalContent = itemForm.VerticalContentList[0];
            FormItem formItem = verticalContent.FormItemList[startRow - 1];
            if (null != formItem)
            {
                if (null != FormEventManager.Instance.SetIsInputingEvent)
                {
                    FormEventManager.Instance.SetIsInputingEvent(false);
                }
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    FormDisplayManager.Instance.ShowTextInput(formItem);
                });
            }
        }
        /// <summary>
        /// Row counterpart of GetColumnCtains: SetItemRowSelect widens the selection to a 1-based
        /// first row and endRow, and the count is endRow - startRow + 1.
        /// </summary>
        public static void GetRowCtains(ref int startRow, ref int containsRowNum, ItemFormComp itemForm)
        {
            FormItemDrag.SelectedItemCellData selectedData = itemForm.FormItemDrag.SelectedCellData;
            startRow = selectedData.startRow;
            int endRow = startRow;
            int x = selectedData.startCol;
            int y = selectedData.startRow;
            int toX = selectedData.endCol;
            int toY = selectedData.endRow;
            SetItemRowSelect(itemForm, ref startRow, ref endRow, x, y, toX, toY);
            containsRowNum = endRow - startRow + 1;
        }

        /// <summary>
        /// Mirrors SetItemColSelect with rows and columns swapped; the loop index walks the
        /// selected columns, checking the top and bottom edge rows of each.
        /// </summary>
        public static void SetItemRowSelect(ItemFormComp itemForm, ref int startRow, ref int endRow, int startSelectCol, int startSelectRow, int endSelectCol, int endSelectRow)
        {

            int fromCol = startSelectCol > endSelectCol ? endSelectCol : startSelectCol;
            int toCol = fromCol == startSelectCol ? endSelectCol : startSelectCol;

            int fromRow = startSelectRow > endSelectRow ? endSelectRow : startSelectRow;
            int toRow = fromRow == startSelectRow ? endSelectRow : startSelectRow;
            startRow = fromRow;
            endRow = toRow;
            for (int row = fromCol - 1; row < toCol; row++)
            {
                CellData formCellData = itemForm.VerticalContentDataList[row].FormCellDataList[fromRow - 1];
                // A covered top-edge cell moves startRow to its anchor row; after the first column
                // it only moves to a larger anchor row.
                if (formCellData.FatherRow != 0)
                {
                    if (row == fromCol - 1)
                        startRow = formCellData.FatherRow;
                    else if (startRow < formCellData.FatherRow)
                    {
                        startRow = formCellData.FatherRow;
                    }
                }
                CellData formCellData2 = itemForm.VerticalContentDataList[row].FormCellDataList[toRow - 1];
                int tempRow = toRow;
                // The bottom edge becomes the last row of the block holding the edge cell, found
                // through its anchor's ContiansAddRow; a block anchored at row 2 with
                // ContiansAddRow 1 ends at row 3. After the first column, endRow keeps the
                // smallest such value.
                if (formCellData2.FatherRow != 0)
                {
                    CellData formCellData3 =
                        itemForm.VerticalContentDataList[formCellData2.FatheCol - 1].FormCellDataList[
                            formCellData2.FatherRow - 1];
                    tempRow = formCellData2.FatherRow + formCellData3.ContiansAddRow;
                }
                else
                {
                    tempRow = toRow + formCellData2.ContiansAddRow;
                }
                if (row == fromCol - 1)
                {
                    endRow = tempRow;
                }
                else if (endRow > tempRow)
                {
                    endRow = tempRow;
                }
            }
        }

        /// <summary>
        /// Removes delNum rows from 1-based startRow in every column, in the same order as
        /// DelColData: fix spans in the row above, hand merges that extend below the range to a new
        /// anchor, then remove row heights and cells.
        /// </summary>
        public void DelRowData(ItemFormComp itemForm, int startRow, int delNum)
        {
            for (int col = 0; col < itemForm.FormColumnCount; col++)
            {
                // A cell in the row just above the range that spans at least delNum rows loses
                // delNum of them.
                if (startRow > 1)
                {
                    CellData formCellData = itemForm.VerticalContentDataList[col].FormCellDataList[startRow - 2];
                    if (formCellData.ContiansAddRow >= delNum)
                    {
                        formCellData.ContiansAddRow -= delNum;
                    }
                }
                for (int row = startRow - 1; row < startRow + delNum - 1; row++)
                {
                    CellData formCellData = itemForm.VerticalContentDataList[col].FormCellDataList[row];
                    // row + ContiansAddRow + 1 is the 1-based last row the cell covers; if it lies
                    // below the last deleted row, the top-left cell after the range becomes the
                    // new anchor with the remaining rows, and the rest of the block points at row
                    // startRow.
                    if (formCellData.ContiansAddRow + row + 1 > startRow + delNum - 1)
                    {
                        for (int x = startRow + delNum - 1; x <= row + formCellData.ContiansAddRow; x++)
                        {
                            for (int delCol = col; delCol <= col + formCellData.ContiansAddColumn; delCol++)
                            {
                                var formCellDataDel = itemForm.VerticalContentDataList[delCol].FormCellDataList[x];
                                if (delCol == col && x == startRow + delNum - 1)
                                {
                                    itemForm.VerticalContentDataList[delCol].FormCellDataList[x].ContiansAddRow = row + formCellData.ContiansAddRow + 1 - (startRow + delNum);
                                    formCellDataDel.ContiansAddColumn = formCellData.ContiansAddColumn;
                                    formCellDataDel.FatheCol = 0;
                                    formCellDataDel.FatherRow = 0;
                                }
                                else
                                {
                                    formCellDataDel.FatherRow = startRow;
                                }
                            }
                        }
                    }
                }

            }
            // For each deleted row, the height at startRow - 1 and the cell at that index in every
            // column are removed; repeating at the same index takes successive rows as the lists
            // shrink.
            for (int i = 0; i < delNum; i++)
            {
                itemForm.itemDataForm.RowHeightList.RemoveAt(startRow - 1);
                for (int j = 0; j < itemForm.FormColumnCount; j++)
                {
                    VerticalContentData verticalContent = itemForm.VerticalContentDataList[j];
                    CellData formCellData = verticalContent.FormCellDataList[startRow - 1];
                    verticalContent.FormCellDataList.Remove(formCellData);
                }
            }
            itemForm.FormRowCount -= delNum;
            FormDisplayManager.Instance.RefCellTextHeight(itemForm);
            DeactivateInputField();
            FormDisplayManager.Instance.ReCalcFormPosition(itemForm, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, true);
        }

        /// <summary>
        /// Destroys the current edit form and clears both FormModule's and FormDisplayManager's
        /// selection so neither keeps pointing at it; nothing happens without a current form.
        /// </summary>
        public void DeleteTable()
        {
            ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
            if (null == itemForm) return;
            DeactivateInputField();
            itemForm.Destroy();
            FormModule.Instance.CurrentSelectedItemForm = null;
            FormDisplayManager.Instance.CurrentSelect = null;
        }


        /// <summary>
        /// Inserts as many new columns as the widened selection spans, left of its first column or
        /// right of its last. Selecting columns 2 to 3 and inserting right adds two columns at
        /// positions 4 and 5, sized from column 3.
        /// </summary>
        public void InsertColumn(FormInsertDirection direction)
        {
            ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
            if (null == itemForm)
            {
                Debug.LogError("当前选中的ItemFormComp未赋值");
                return;
            }
            int startCol = 0;
            int containsColNum = 0;
            GetColumnCtains(ref startCol, ref containsColNum, itemForm);
            if (!itemForm.FormItemDrag.SelectedCellData.isSelected)
            {
                return;
            }
            DeactivateInputField();
            switch (direction)
            {
                case FormInsertDirection.Left:
                    // Left: the new columns go in at startCol and take their base width from
                    // column startCol itself.
                    float with = itemForm.itemDataForm.ColumnWidthList[startCol - 1];
                    InsertMoreCol(itemForm, startCol, with, containsColNum, startCol, direction);
                    break;
                case FormInsertDirection.Right:
                    // Right: index startCol + containsColNum - 2 is the selection's last column,
                    // and the new block starts right after it.
                    float with1 = itemForm.itemDataForm.ColumnWidthList[startCol + containsColNum - 2];
                    int moreColStart = startCol + containsColNum;
                    InsertMoreCol(itemForm, moreColStart, with1, containsColNum, startCol + containsColNum - 1, direction);
                    break;
            }
        }

        /// <summary>
        /// Adds containsColNum columns beginning at 1-based startCol. Widths are rescaled first,
        /// then each row fixes spans and anchor columns around the new block; when isUpdateData is
        /// false the data changes without the text-height refresh, relayout or focus that follow.
        /// </summary>
        public static void InsertMoreCol(ItemFormComp itemForm, int startCol, float with, int containsColNum, int cloneCol, FormInsertDirection direction, bool isUpdateData = true)
        {
            // The count is raised first so the width loop covers the new positions as well as the
            // old columns.
            itemForm.FormColumnCount += containsColNum;

            for (int col = 0; col < itemForm.FormColumnCount; col++)
            {
                // Inside the new block a width is inserted; once inserted, later indexes line up
                // with the old columns shifted right, so the else branch rescales each old column
                // exactly once.
                if (col >= startCol - 1 && col < startCol + containsColNum - 1)
                {
                    float newWith = GetInsertWith(itemForm, with, containsColNum);
                    itemForm.itemDataForm.ColumnWidthList.Insert(col, newWith);
                }
                else
                {
                    // Old columns are scaled by T / (T + with * containsColNum), T being
                    // TableSize.x, the same factor GetInsertWith uses, so the total stays T if the
                    // old widths summed to T and none hits MinCellWidth. With T = 400, with = 100
                    // and one column, a 200 column becomes 160 and the new one 80.
                    float insertWith = itemForm.itemDataForm.ColumnWidthList[col] /
                        (itemForm.TableSize.x + with * containsColNum) * itemForm.TableSize.x;
                    if (insertWith < FormSetting.MinCellWidth)
                    {
                        insertWith = FormSetting.MinCellWidth;
                    }
                    itemForm.itemDataForm.ColumnWidthList[col] = insertWith;
                }
            }
            VerticalContentData cloneVerticalContentData = itemForm.VerticalContentDataList[cloneCol - 1];
            for (int row = 0; row < itemForm.FormRowCount; row++)
            {
                // The scan starts one column left of the insertion point, when there is one, so a
                // merge crossing that point can be stretched.
                int startAddCol = startCol - 1;
                if (startCol > 1)
                {
                    startAddCol = startCol - 2;
                }
                for (int col = startAddCol; col < itemForm.FormColumnCount; col++)
                {
                    if (col >= startCol - 1 && col < startCol + containsColNum - 1)
                    {
                        // A VerticalContentData with an empty cell a row is inserted once per new column, on
                        // the first row. Later rows fall into this branch again but must not
                        // insert another one.
                        if (row == 0)
                        {
                            VerticalContentData col1 = new VerticalContentData();
                            for (int r = 0; r < itemForm.FormRowCount; r++) col1.FormCellDataList.Add(new CellData());
                            itemForm.itemDataForm.VerticalContentDataList.Insert(col, col1);
                        }
                    }
                    else if (col < startCol - 1)
                    {
                        // A cell left of the block with a column span covers the insertion point,
                        // so its span grows by the number of new columns.
                        CellData formCellData = itemForm.VerticalContentDataList[col].FormCellDataList[row];
                        if (formCellData.ContiansAddColumn > 0)
                        {
                            formCellData.ContiansAddColumn += containsColNum;

                        }
                    }
                    else
                    {
                        CellData formCellData = itemForm.VerticalContentDataList[col].FormCellDataList[row];
                        // Covered cells right of the block whose anchor is at or after startCol
                        // have moved right by containsColNum, so their anchor column follows.
                        if (formCellData.FatheCol > 0 && formCellData.FatheCol >= startCol)
                        {
                            formCellData.FatheCol += containsColNum;
                        }
                    }
                }
            }

            if (isUpdateData)
            {
                FormDisplayManager.Instance.RefCellTextHeight(itemForm);
                FormDisplayManager.Instance.ReCalcFormPosition(itemForm, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, false);
                // Text input opens at once on the top cell of the first new column.
                VerticalContent verticalContent = itemForm.VerticalContentList[startCol - 1];
                FormItem formItem = verticalContent.FormItemList[0];
                if (null != formItem)
                    FormDisplayManager.Instance.ShowTextInput(formItem);
            }
        }

        /// <summary>
        /// Scales a base width by TableSize.x / (TableSize.x + with * containsColNum) and raises it
        /// to at least FormSetting.MinCellWidth. With TableSize.x 400, with 100 and two columns,
        /// the result is 100 / 600 * 400, about 66.7.
        /// </summary>
        public static float GetInsertWith(ItemFormComp itemForm, float with, int containsColNum)
        {
            with = with / (itemForm.TableSize.x + with * containsColNum) * itemForm.TableSize.x;
            if (with < FormSetting.MinCellWidth)
            {
                with = FormSetting.MinCellWidth;
            }

            return with;
        }

        /// <summary>
        /// Inserts as many rows as the widened selection spans, above its first row or below its
        /// last, copying the height of that first or last selected row.
        /// </summary>
        public void InsertRow(FormInsertDirection direction)
        {
            ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
            if (null == itemForm)
            {
                Debug.LogError("当前选中的ItemFormComp未赋值");
                return;
            }
            int startRow = 0;
            int containsRowNum = 0;
            float with = 0;
            GetRowCtains(ref startRow, ref containsRowNum, itemForm);
            DeactivateInputField();
            switch (direction)
            {
                case FormInsertDirection.UpSide:
                    // Above: the block starts at startRow and copies the height of startRow.
                    InsertMoreRow(itemForm, startRow, containsRowNum, startRow, direction);
                    break;
                case FormInsertDirection.UnderSide:
                    // Below: the block starts after the last selected row, at startRow +
                    // containsRowNum, and copies that last row's height.
                    int moreRowStart = startRow + containsRowNum;
                    InsertMoreRow(itemForm, moreRowStart, containsRowNum, moreRowStart - 1, direction);
                    break;
            }
        }

        /// <summary>
        /// Adds containsRowNum rows from 1-based startRow, each with the height of 1-based cloneRow
        /// read before any insertion, plus a FormSetting.CellHeight entry in LimitHeightForStr.
        /// Then each column stretches merges crossing the insertion point, adds empty cells and
        /// moves anchor rows below the block.
        /// </summary>
        public static void InsertMoreRow(ItemFormComp itemForm, int startRow, int containsRowNum, int cloneRow, FormInsertDirection direction, bool isUpdateData = true)
        {
            itemForm.FormRowCount += containsRowNum;
            float with = itemForm.itemDataForm.RowHeightList[cloneRow - 1];
            for (int i = 0; i < containsRowNum; i++)
            {
                itemForm.itemDataForm.RowHeightList.Insert(startRow - 1, with);
                itemForm.itemDataForm.LimitHeightForStr.Insert(startRow - 1, FormSetting.CellHeight);
            }
            // As in InsertMoreCol, the scan begins one row above the block when there is one.
            int startAddRow = startRow - 1;
            if (startRow > 1)
            {
                startAddRow = startRow - 2;
            }
            for (int col = 0; col < itemForm.FormColumnCount; col++)
            {
                VerticalContentData verticalContentData = itemForm.VerticalContentDataList[col];
                int prePreRow = cloneRow;
                // FormRowCount is already raised and cells are inserted as the scan goes, so
                // indexes past the block refer to old rows shifted down by containsRowNum.
                for (int row = startAddRow; row < itemForm.FormRowCount; row++)
                {
                    if (row < startRow - 1)
                    {
                        CellData formCellData = verticalContentData.FormCellDataList[row];
                        // A cell just above the block that spans rows covers the insertion point,
                        // so its span grows by containsRowNum.
                        if (formCellData.ContiansAddRow > 0)
                        {
                            formCellData.ContiansAddRow += containsRowNum;
                        }
                    }
                    else if (row >= startRow - 1 && row < startRow + containsRowNum - 1)
                    {
                        verticalContentData.FormCellDataList.Insert(row, new CellData());
                        if (direction == FormInsertDirection.UpSide)
                        {
                            prePreRow++;
                        }
                    }
                    else
                    {
                        CellData formCellData = verticalContentData.FormCellDataList[row];
                        // Covered cells below the block with an anchor at row startRow or later
                        // follow their anchor down.
                        if (formCellData.FatherRow != 0 && formCellData.FatherRow >= startRow)
                        {
                            formCellData.FatherRow += containsRowNum;
                        }
                    }
                }
            }

            if (isUpdateData)
            {
                FormDisplayManager.Instance.RefCellTextHeight(itemForm);
                FormDisplayManager.Instance.ReCalcFormPosition(itemForm, FormDisplayManager.eFixedFormCorner.eFixedUpperLeft, false, false);
                // Text input opens on the first-column cell of the first new row.
                VerticalContent verticalContent = itemForm.VerticalContentList[0];
                FormItem formItem = verticalContent.FormItemList[startRow - 1];
                if (null != formItem)
                    FormDisplayManager.Instance.ShowTextInput(formItem);
            }
        }

        /// <summary>
        /// Colors the selected cells, or every cell when nothing is selected, passing isClear
        /// through to SetCellColor. A covered cell forwards the color to its anchor, so a merged
        /// block is colored through its anchor, possibly once per covered cell.
        /// </summary>
        public void SetItemColor(ItemFormComp itemForm,Color color,bool isClear = false)
        {
            if(null == itemForm) {
                Debug.LogError("当前选中的ItemFormComp未赋值");
                return;
            }
            FormItemDrag.SelectedItemCellData selectedData = itemForm.FormItemDrag.SelectedCellData;
            if (selectedData.isSelected)
            {
                int fromX = selectedData.startCol > selectedData.endCol ? selectedData.endCol : selectedData.startCol;
                int toX = fromX == selectedData.startCol ? selectedData.endCol : selectedData.startCol;

                int fromY = selectedData.startRow > selectedData.endRow ? selectedData.endRow : selectedData.startRow;
                int toY = fromY == selectedData.startRow ? selectedData.endRow : selectedData.startRow;
                // The outer index walks columns from fromX and the inner one rows from fromY,
                // matching VerticalContentList's column-then-row layout.
                for (int row = fromX - 1; row < toX; row++)
                {
                    for (int col = fromY - 1; col < toY; col++)
                    {
                        var formItem = itemForm.VerticalContentList[row].FormItemList[col];
                        // Only FatherRow is tested; a non-zero value marks the cell as covered,
                        // and FatheCol and FatherRow, both 1-based, lead to the anchor.
                        if(formItem.cellData.FatherRow != 0)
                        {
                            FormItem formItem2 = itemForm.VerticalContentList[formItem.cellData.FatheCol - 1].FormItemList[formItem.cellData.FatherRow - 1];
                            formItem2.SetCellColor(color,isClear);
                        }
                        else
                        {
                            formItem.SetCellColor(color,isClear);
                        }

                    }
                }
            }
            else  //没选中设置整个表格
            {
                // Without a selection every cell is colored directly, covered ones included, with
                // no redirect to anchors.
                for (int i = 0; i < itemForm.FormColumnCount; i++)
                {
                    for (int j = 0; j < itemForm.FormRowCount; j++)
                    {
                        FormItem formItem = itemForm.VerticalContentList[i].FormItemList[j];
                        formItem.SetCellColor(color,isClear);
                    }
                }
            }

        }

        /// <summary>
        /// Colors every cell of each listed form directly, with no selection check and no redirect
        /// to anchors.
        /// </summary>
        public void SetMultiFormColor(List<ItemFormComp> itemFormList,Color color, bool isClear = false)
        {
            foreach (ItemFormComp itemForm in itemFormList)
            {
                for (int i = 0; i < itemForm.FormColumnCount; i++)
                {
                    for (int j = 0; j < itemForm.FormRowCount; j++)
                    {
                        FormItem formItem = itemForm.VerticalContentList[i].FormItemList[j];
                        formItem.SetCellColor(color, isClear);
                    }
                }
            }
        }

        public void SetItemTexture(Texture2D texture)
        {
        }

        /// <summary>
        /// Sets cell alpha for the selected forms: with more than one entry in
        /// CurrentSelectedItemFormList every non-null form changes fully, otherwise only the
        /// current edit form changes, limited to its selection when there is one.
        /// </summary>
        [System.Obsolete("Please don't use this.")]
        public void SetItemOpacity(float value, bool needRecord = false, bool isFirstRecord = false)
        {
            List<ItemFormComp> itemFormList = FormModule.Instance.CurrentSelectedItemFormList;
            List<ItemFormComp> tempFormList = new List<ItemFormComp>();
            for (int i = 0; i < itemFormList.Count; i++)
            {
                ItemFormComp itemForm = itemFormList[i];
                if (null != itemForm)
                {
                    tempFormList.Add(itemForm);
                }
            }
            // The count is of the unfiltered list, nulls included, while the multi-form path
            // receives only the non-null forms.
            if (itemFormList.Count > 1)
            {
                SetMultiFormOpacity(tempFormList, value, needRecord);
            }
            else
            {
                // In the single-form path nothing happens without a selected form, and the alpha
                // goes to CurrentEditeForm.
                if(null == FormModule.Instance.CurrentSelectedItemForm)
                {
                    return;
                }
                ItemFormComp itemForm = FormDisplayManager.Instance.CurrentEditeForm;
                if (null == itemForm)
                {
                    Debug.LogError("当前选中的ItemFormComp未赋值");
                    return;
                }

                if (isFirstRecord)
                {
                    isFirstRecorded = true;
                }
                else
                {
                    if (needRecord&&!isFirstRecorded)
                    {
                        isFirstRecorded = false;
                    }
                }
                FormItemDrag.SelectedItemCellData selectedData = itemForm.FormItemDrag.SelectedCellData;


                // Same walk as SetItemColor: covered cells forward the alpha to their anchor.
                if (selectedData.isSelected)
                {
                    int fromX = selectedData.startCol > selectedData.endCol ? selectedData.endCol : selectedData.startCol;
                    int toX = fromX == selectedData.startCol ? selectedData.endCol : selectedData.startCol;

                    int fromY = selectedData.startRow > selectedData.endRow ? selectedData.endRow : selectedData.startRow;
                    int toY = fromY == selectedData.startRow ? selectedData.endRow : selectedData.startRow;
                    for (int row = fromX - 1; row < toX; row++)
                    {
                        for (int col = fromY - 1; col < toY; col++)
                        {
                            var formItem = itemForm.VerticalContentList[row].FormItemList[col];
                            if (formItem.cellData.FatherRow != 0)
                            {
                                FormItem formItem2 = itemForm.VerticalContentList[formItem.cellData.FatheCol - 1].FormItemList[formItem.cellData.FatherRow - 1];
                                formItem2.SetAlpha(value);
                            }
                            else
                            {
                                formItem.SetAlpha(value);
                            }
                        }
                    }
                }
                else//没选中设置整个表格
                {
                    // Without a selection every cell gets the alpha directly.
                    for (int i = 0; i < itemForm.FormColumnCount; i++)
                    {
                        for (int j = 0; j < itemForm.FormRowCount; j++)
                        {
                            FormItem formItem = itemForm.VerticalContentList[i].FormItemList[j];
                            formItem.SetAlpha(value);
                        }
                    }
                }
                if (needRecord)
                {
                }
            }
        }

        /// <summary>
        /// Sets the alpha on every cell of each form, sending covered cells' alpha to their anchor
        /// as the single-form selection path does.
        /// </summary>
        private void SetMultiFormOpacity(List<ItemFormComp> list, float value, bool needRecord = false)
        {
            foreach (ItemFormComp itemForm in list)
            {
                if (needRecord)
                {
                }
                for (int i = 0; i < itemForm.FormColumnCount; i++)
                {
                    for (int j = 0; j < itemForm.FormRowCount; j++)
                    {
                        FormItem formItem = itemForm.VerticalContentList[i].FormItemList[j];
                        if (formItem.cellData.FatherRow != 0)
                        {
                            FormItem formItem2 = itemForm.VerticalContentList[formItem.cellData.FatheCol - 1].FormItemList[formItem.cellData.FatherRow - 1];
                            formItem2.SetAlpha(value);
                        }
                        else
                        {
                            formItem.SetAlpha(value);
                        }
                    }
                }
                if (needRecord)
                {
                }
            }
            if (needRecord)
            {

            }
        }

        /// <summary>
        /// Skips null entries of the selected form list and runs SetFormItemFormat on each
        /// remaining form in order.
        /// </summary>
        public void SetFormFormat(int formatId)
        {
            List<ItemFormComp> itemFormList = FormModule.Instance.CurrentSelectedItemFormList;
            List<ItemFormComp> tempFormList = new List<ItemFormComp>();
            for (int i = 0; i < itemFormList.Count; i++)
            {
                if (null != itemFormList[i])
                {
                    tempFormList.Add(itemFormList[i]);
                }
            }
            for (int i = 0; i < tempFormList.Count; i++)
            {
                SetFormItemFormat(tempFormList[i], formatId);
            }
        }

        /// <summary>
        /// Refreshes the form through FormDisplayManager.UpdateData with arguments true and false;
        /// an absent form is logged and skipped.
        /// </summary>
        private void SetFormItemFormat(ItemFormComp itemForm, int formatId)
        {
            if(null == itemForm)
            {
                Debug.LogError("当前选中的ItemFormComp未赋值");
                return;
            }
            FormDisplayManager.Instance.UpdateData(itemForm, true, false);
        }


        /// <summary>
        /// Returns true when Input.mousePosition lies in any cached border RectTransform of the
        /// selected form, as tested by FormUtility.CheckMouseIsInPPTItem, and false when no form is
        /// selected or no border is hit.
        /// </summary>
        public bool IsMouseOnFormBorder()
        {
            ItemFormComp itemForm = FormModule.Instance.CurrentSelectedItemForm;
            if (null == itemForm) return false;
            // The border cache is rebuilt from the OutBorderListener children under TransModel
            // when the selected form differs from the cached one.
            if (null == _currentForm || _currentForm != itemForm)
            {
                _listFormBorderRectTrans.Clear();
                OutBorderListener[] outBorderListeners = itemForm.TransModel.GetComponentsInChildren<OutBorderListener>();
                for (int i = 0; i < outBorderListeners.Length; i++)
                {
                    // Listeners without a RectTransform are skipped; the test relies on Unity's
                    // object-to-bool conversion.
                    if (outBorderListeners[i].GetComponent<RectTransform>())
                    {
                        _listFormBorderRectTrans.Add(outBorderListeners[i].GetComponent<RectTransform>());
                    }
                }
                _currentForm = itemForm;
            }
            else
            {
                // For the same form, a first entry that compares equal to null, as a destroyed
                // Unity object does, means the cached objects are gone, so the cache is rebuilt;
                // only the first entry is checked.
                if (_listFormBorderRectTrans.Count > 0 && _listFormBorderRectTrans[0] == null)
                {
                    _listFormBorderRectTrans.Clear();
                    OutBorderListener[] outBorderListeners = itemForm.TransModel.GetComponentsInChildren<OutBorderListener>();
                    for (int i = 0; i < outBorderListeners.Length; i++)
                    {
                        if (outBorderListeners[i].GetComponent<RectTransform>())
                        {
                            _listFormBorderRectTrans.Add(outBorderListeners[i].GetComponent<RectTransform>());
                        }
                    }
                    _currentForm = itemForm;
                }
            }

            for (int i = 0; i < _listFormBorderRectTrans.Count; i++)
            {
                if (FormUtility.CheckMouseIsInPPTItem(_listFormBorderRectTrans[i], Input.mousePosition))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Closes FormModule's floating text input when FormModule reports input in progress;
        /// otherwise does nothing.
        /// </summary>
        public static void DeactivateInputField()
        {
            if (FormModule.Instance.IsInputing)
            {
                FormModule.Instance.FlyingTextInput.DeactivateInputField();
            }
        }

        public void CombineForm()
        {
        }
        public void SplitForm(int splitCol, int splitRow)
        {

        }


    }
}
