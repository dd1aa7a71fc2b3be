/*
 * Converts a parsed slide table into form data: row heights, column widths, and one list of cells
 * per column. As the columns are walked, each merged cell records every position it covers in
 * converdInfos, so covered cells reached later can find their origin cell. Text content is left to
 * subscribers of OnCreatPPTDataTextInfoEvent, which fires once per cell.
 */
using PriviZo.Form;
using PriviZo.PPTParse;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SylaTec.LO 
{
    public class TableToFormAdapter:IDisposable
    {
        /// <summary>
        /// Fired with each new cell's text item and the source TextInfo; without a subscriber the
        /// text item is left as created.
        /// </summary>
        public event Action<PriviZo.FlyingText3D.ItemText.ItemDataText, TextStandardInfo> OnCreatPPTDataTextInfoEvent;
        /// <summary>
        /// Records that position (sonRow, sonCol) lies inside the span of the merged cell whose
        /// top-left is (fatherRow, fatherCol).
        /// </summary>
        private class ConverdInfo
        {
            public int   fatherRow;
            public int   fatherCol;       
            public int   sonRow;
            public int   sonCol;


            public ConverdInfo(
                int fatherRow,
                int fatherCol,
                int sonRow,
                int sonCol)
            {
                this.fatherRow = fatherRow;
                this.fatherCol = fatherCol;
                this.sonRow = sonRow;
                this.sonCol = sonCol;
            }
        }
        /// <summary>
        /// Cleared at the start of each transform so entries from an earlier table do not carry
        /// over.
        /// </summary>
        List<ConverdInfo> converdInfos = new List<ConverdInfo>();
        /// <summary>
        /// Linear search returning the first matching entry's origin row; an unmatched position
        /// yields 0, the same as an origin in row 0.
        /// </summary>
        private int GetFatherRow(int row,int col)
        {
            for (int i = 0; i < converdInfos.Count;i++)
            {
                if(converdInfos[i].sonRow == row &&converdInfos[i].sonCol == col)
                {
                    return converdInfos[i].fatherRow;
                }
            }         
            return 0;
        }
        private int GetFatherCol(int row, int col)
        {
            for (int i = 0; i < converdInfos.Count; i++)
            {
                if (converdInfos[i].sonRow == row && converdInfos[i].sonCol == col)
                {
                    return converdInfos[i].fatherCol;
                }
            }
            return 0;
        }
        /// <summary>
        /// Walks one column, starting at index index and stepping by columnCount down the row-major
        /// cell list. It rewrites the span counts in tableData itself.
        /// </summary>
        private void FillCellData(LOSlideTableData tableData, VerticalContentData verticalContentData,int index)
        {
            for (int i = index; i < tableData.tableCellList.Count; )
            {             
                var newCell = new CellData();
                // Span counts become the number of extra cells beyond the cell itself: a span of 3
                // becomes 2, while 1 or 0 becomes 0.
                if (tableData.tableCellList[i].numberColumnsSpanned >= 2)
                {
                    tableData.tableCellList[i].numberColumnsSpanned = tableData.tableCellList[i].numberColumnsSpanned - 1;                
                }
                else
                {
                    tableData.tableCellList[i].numberColumnsSpanned = 0;                   
                }

                if (tableData.tableCellList[i].numberRowsSpanned >= 2)
                {
                    tableData.tableCellList[i].numberRowsSpanned--;
                }
                else
                {
                    tableData.tableCellList[i].numberRowsSpanned = 0;
                }

                newCell.ContiansAddColumn = tableData.tableCellList[i].numberColumnsSpanned;
                newCell.ContiansAddRow = tableData.tableCellList[i].numberRowsSpanned;
                // Adds one entry for every covered position except the origin; e.g. a cell at
                // (1,2) with 1 extra row and 2 extra columns adds (1,3), (1,4), (2,2), (2,3) and
                // (2,4).
                for (int j = 0; j <= tableData.tableCellList[i].numberRowsSpanned; j++)
                {
                    for(int k = 0;k <= tableData.tableCellList[i].numberColumnsSpanned;k++)
                    {
                        if (j == 0 && k == 0)
                            continue;
                        var infoPara = new ConverdInfo(
                            tableData.tableCellList[i].tableRowIndex,
                            tableData.tableCellList[i].tableColumnIndex,
                            tableData.tableCellList[i].tableRowIndex + j,
                            tableData.tableCellList[i].tableColumnIndex +k);
                        converdInfos.Add(infoPara);
                    }
                }
                // Columns go left to right, each top to bottom, so an origin, which lies above or
                // left of what it covers, has already added its entries by this point.
                if (tableData.tableCellList[i].isCovered)
                {
                    newCell.FatherRow = GetFatherRow(tableData.tableCellList[i].tableRowIndex, tableData.tableCellList[i].tableColumnIndex);
                    newCell.FatheCol = GetFatherCol(tableData.tableCellList[i].tableRowIndex, tableData.tableCellList[i].tableColumnIndex);
                }
                newCell.Filling.color = ColorTool.HexToColor(tableData.tableCellList[i].cellBackColor);
                OnCreatPPTDataTextInfoEvent?.Invoke(newCell.CellFillStr.Text, tableData.tableCellList[i].TextInfo);               
                newCell.IsSetTextBoldFormat = true;
                newCell.IsSetTextItalicFormat = true;
                newCell.Filling.fillingType = FillingType.Color;
                newCell.IsSetTextColor = true;
                newCell.CellFillStr.Text.BackColor = new Color32(0, 0, 0, 0);
                newCell.CellFillStr.Text.MaxWidth = tableData.tableCellList[i].tableCellWidth;
                verticalContentData.FormCellDataList.Add(newCell);
                i += tableData.columnCount;
            }
        }
        
        /// <summary>
        /// Returns without change if either argument is null; otherwise it appends to the form's
        /// lists, so a form passed twice gets duplicate entries.
        /// </summary>
        public void TransformTableToFormData(ItemDataForm itemDataForm, LOSlideTableData tableData)
        {
            if (itemDataForm == null) return;
            if (tableData == null) return; 
            converdInfos.Clear();
            itemDataForm.FormRowCount = tableData.rowCount;
            itemDataForm.FormColumnCount = tableData.columnCount;
            for (int i = 0; i < tableData.tableCellList.Count; i += tableData.columnCount)
            {
                // A single-row table has its height rounded up to a multiple of 40, at least 40:
                // 50 becomes 80, and 30 or 0 becomes 40; the rounded value is also written back to
                // the cell.
                if (tableData.rowCount == 1) 
                {
                    int units = 1;
                    while (tableData.tableCellList[i].tableCellHeight > 40*units)
                    {
                        units++;
                    }
                    tableData.tableCellList[i].tableCellHeight = 40*units;
                    itemDataForm.RowHeightList.Add(tableData.tableCellList[i].tableCellHeight);
                }
                else
                {
                    itemDataForm.RowHeightList.Add(tableData.tableCellList[i].tableCellHeight);
                }
                itemDataForm.LimitHeightForStr.Add(32f);
            }
            // Column widths come from the first row's cells, indices 0 to columnCount - 1.
            for (int i = 0; i < tableData.columnCount; i++)
            {
                itemDataForm.ColumnWidthList.Add(tableData.tableCellList[i].tableCellWidth);
            }                   
            for (int i = 0; i < tableData.columnCount; i++)
            {
                var verticalData = new VerticalContentData();
                FillCellData(tableData, verticalData,i);
                itemDataForm.VerticalContentDataList.Add(verticalData);
            }            
        }        
        /// <summary>
        /// Drops subscribers and nulls the list, so the adapter cannot run another transform after
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            OnCreatPPTDataTextInfoEvent = null;
            converdInfos.Clear();
            converdInfos = null;
        }
    }
}
