/*
 * Keeps one chart as the one being edited, in a static field, and changes its data table by adding
 * or removing rows and columns. The public handlers route to private row or column operations,
 * each guarded by the matching IsCan check. Each change keeps the ChartInfo as converted before
 * the edit, changes the table, redraws the chart, and then passes the before and after ChartInfo
 * to OnRecord. SetInEditChart must be called first. While the field is null, every check returns
 * false and every change does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using HighlightingSystem;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PriviZo.DataProvider.DataConvert;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 智能编辑中的InEditChart类
    /// </summary>
    public class InEditChart
    {
        /// <summary>
        /// Shared by every static member here; chartInfo and itemChart both read it.
        /// </summary>
        private static ItemChart _itemChart;
        public static ChartInfo chartInfo
        {
            get
            {
                return _itemChart == null ? null : _itemChart.ChartInfo;
            }
        }
        public static ItemChart itemChart
        {
            get { return _itemChart; }
        }
        public static void SetInEditChart(ItemChart itemChart)
        {
            _itemChart = itemChart;
        }
        /// <summary>
        /// Histogram, Line and Pie charts may grow to 20 rows, counting the table's own rows. Any
        /// other chart type, or no chart at all, returns false.
        /// </summary>
        public static bool IsCanInsertRow()
        {
            if (_itemChart != null)
            {
                int rowCount = chartInfo.table.rowCount;
                switch (chartInfo.chartType)
                {
                    case ChartType.Histogram:
                        return rowCount < 20;
                    case ChartType.Line:
                        return rowCount < 20;
                    case ChartType.Pie:
                        return rowCount < 20;
                }
            }
            return false;
        }
        public static bool IsCanRemoveRow()
        {
            return _itemChart != null && chartInfo.table.rowCount > 2;
        }
        /// <summary>
        /// Pie charts stop at 2 columns, while histogram and line charts stop at 6. Any other chart
        /// type returns false.
        /// </summary>
        public static bool IsCanInsertColumn()
        {
            if (_itemChart != null)
            {
                int columnCount = chartInfo.table.columnCount;
                switch (chartInfo.chartType)
                {
                    case ChartType.Histogram:
                        return columnCount < 6;
                    case ChartType.Line:
                        return columnCount < 6;
                    case ChartType.Pie:
                        return columnCount < 2;
                }
            }
            return false;
        }
        public static bool IsCanRemoveColumn()
        {
            return _itemChart != null && chartInfo.table.columnCount > 2;
        }
        public static void OnEditChart(int rowIndex, int columnIndex)
        {
            if (_itemChart != null)
            {
                GraphAndChart graphChart = _itemChart.Root.GetComponentInChildren<GraphAndChart>();
            }
        }
        /// <summary>
        /// Histogram handlers add or remove a column, while the line and pie handlers add or remove
        /// a row.
        /// </summary>
        public static void OnAddHistogram(int rowIndex, int columnIndex)
        {
            InsertColumn(rowIndex, columnIndex);
        }
        public static void OnDeleteHistogram(int rowIndex, int columnIndex)
        {
            RemoveColumn(rowIndex, columnIndex);
        }
        public static void OnAddLine(int rowIndex, int columnIndex)
        {
            InsertRow(rowIndex, columnIndex);
        }
        public static void OnDeleteLine(int rowIndex, int columnIndex)
        {
            RemoveRow(rowIndex, columnIndex);
        }
        public static void OnAddPie(int rowIndex, int columnIndex)
        {
            InsertRow(rowIndex, columnIndex);
        }
        public static void OnDeletePie(int rowIndex, int columnIndex)
        {
            RemoveRow(rowIndex, columnIndex);
        }
        /// <summary>
        /// 插入一行
        /// </summary>
        /// <param name="insertRowIndex">插入的index（表格中计算）</param>
        /// <param name="columnIndex">列</param>
        private static void InsertRow(int insertRowIndex, int columnIndex)
        {
            if (IsCanInsertRow())
            {
                // Captured before any change so that OnRecord receives the table as it was before
                // this insert.
                ChartInfo prevInfo = DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo;
                string rowId = "类别";
                // The new row's label is the prefix plus one more than the largest number in any
                // existing label that contains the prefix. For example, the labels "类别1", "类别3"
                // and "Other" give "类别4". If no such number exists, the label ends in "1".
                int maxValue = 0;

                List<ChartTableCell> list = chartInfo.table.GetColumn(0);
                if (list != null)
                {
                    for (int i = 1; i < list.Count; i++)
                    {
                        if (list[i].Value.Contains(rowId))
                        {
                            // Strips every non-digit, so all digits in the label are joined
                            // together. For example, "类别1a2" yields 12.
                            string digits = Regex.Replace(list[i].Value, "[^\\d]*", "");
                            int tempIndex = 0;
                            if (!string.IsNullOrEmpty(digits) && int.TryParse(digits, out tempIndex))
                            {
                                if (tempIndex > maxValue)
                                {
                                    maxValue = tempIndex;
                                }
                            }
                        }
                    }
                    if (maxValue > 0)
                    {
                        rowId += (maxValue + 1).ToString();
                    }
                    else
                    {
                        rowId += "1";
                    }
                }

                // Indexes passed in exclude the header row and the label column, so adding 1
                // converts them to table coordinates. The clicked row is cloned as a template for
                // the new row.
                ChartTableRow row = chartInfo.table.GetRow(insertRowIndex + 1);
                if (row != null)
                {
                    row = (ChartTableRow)row.Clone();
                    // Sets every cell to the default value first. The label cell and the
                    // non-clicked data cells are then overwritten.
                    SetCellDefaultValue(row.RowItems);
                    if (row.RowItems.Count > 0)
                    {
                        row.RowItems[0].Value = rowId;
                    }
                    // Only the cell in the clicked column (columnIndex + 1) keeps the default
                    // value, and all other data cells become "0".
                    for (int i = 1; i < row.RowItems.Count; i++)
                    {
                        if (i != columnIndex + 1)
                        {
                            row.RowItems[i].Value = "0";
                        }
                    }
                    // Inserting at insertRowIndex + 2 places the new row directly below the
                    // clicked row. For example, data row 3 is table row 4, so the new row lands at
                    // table row 5.
                    chartInfo.InsertRow(insertRowIndex + 2, row);

                    // Selects the cell in the new row, because UpdateChart adds 1 again, which
                    // gives table row insertRowIndex + 2.
                    UpdateChart(insertRowIndex + 1, columnIndex);
                    
                    if (SingletonBase<ChartEvents>.Instance.OnRecord != null)
                    {
                        SingletonBase<ChartEvents>.Instance.OnRecord(prevInfo, DataConvertUtility.ConvertToInstance(chartInfo)as ChartInfo);
                    }
                }
            }
        }
        /// <summary>
        /// 移除一行
        /// </summary>
        /// <param name="removeRowIndex">移除行（表格中计算）</param>
        /// <param name="columnIndex">列</param>
        private static void RemoveRow(int removeRowIndex, int columnIndex)
        {
            if (IsCanRemoveRow())
            {
                ChartInfo prevInfo = DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo;

                // Converts the data index to a table index by skipping the header row.
                chartInfo.RemoveRow(removeRowIndex + 1);
                // Selection moves to table row removeRowIndex, the row just above the removed one.
                // For example, removing data row 3 (table row 4) selects table row 3.
                UpdateChart(removeRowIndex - 1, columnIndex);
                if (SingletonBase<ChartEvents>.Instance.OnRecord != null)
                {
                    SingletonBase<ChartEvents>.Instance.OnRecord(prevInfo, DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo);
                }
            }
        }
        /// <summary>
        /// 插入一列
        /// </summary>
        /// <param name="rowIndex">行</param>
        /// <param name="insertColumnIndex">插入的index（表格中计算）</param>
        private static void InsertColumn(int rowIndex, int insertColumnIndex)
        {
            if (IsCanInsertColumn())
            {
                ChartInfo prevInfo = DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo;

                // Header cells in row 0 are numbered the same way as the row labels in InsertRow,
                // but with this prefix.
                string tableIdFix = "系列";
                int maxValue = 0;

                ChartTableRow tableRow0 = chartInfo.table.GetRow(0);
                if (tableRow0 != null)
                {
                    for (int i = 1; i < tableRow0.RowItems.Count; i++)
                    {
                        if (tableRow0.RowItems[i].Value.Contains(tableIdFix))
                        {
                            string digits = Regex.Replace(tableRow0.RowItems[i].Value, "[^\\d]*", "");
                            int tempIndex = 0;
                            if (!string.IsNullOrEmpty(digits) && int.TryParse(digits, out tempIndex))
                            {
                                if (tempIndex > maxValue)
                                {
                                    maxValue = tempIndex;
                                }
                            }
                        }
                    }
                    if (maxValue > 0)
                    {
                        tableIdFix += (maxValue + 1).ToString();
                    }
                    else
                    {
                        tableIdFix += "1";
                    }
                }
                // The clicked column is taken as the template. Its header cell gets the new name,
                // and only the clicked row's cell keeps the default value.
                List<ChartTableCell> column = chartInfo.table.GetColumn(insertColumnIndex + 1, true);
                SetCellDefaultValue(column);

                if (column.Count > 0)
                {
                    column[0].Value = tableIdFix;
                }
                for (int i = 1; i < column.Count; i++)
                {
                    if (i != rowIndex + 1)
                    {
                        column[i].Value = "0";
                    }
                }

                // The new column is placed directly right of the clicked one, at table column
                // insertColumnIndex + 2.
                chartInfo.InsertColumn(insertColumnIndex + 2, column);
                // Passes insertColumnIndex + 1, so that after UpdateChart's own +1 the selection
                // lands on the new column.
                UpdateChart(rowIndex, insertColumnIndex + 1);

                if (SingletonBase<ChartEvents>.Instance.OnRecord != null)
                {
                    SingletonBase<ChartEvents>.Instance.OnRecord(prevInfo, DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo);
                }
            }
        }
        /// <summary>
        /// 移除一列
        /// </summary>
        /// <param name="rowIndex">行</param>
        /// <param name="removeColumnIndex">移除列（表格中的）</param>
        private static void RemoveColumn(int rowIndex, int removeColumnIndex)
        {
            if (IsCanRemoveColumn())
            {
                ChartInfo prevInfo = DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo;

                chartInfo.RemoveColumn(removeColumnIndex + 1);
                // Selection moves to the table column left of the one removed.
                UpdateChart(rowIndex, removeColumnIndex - 1);
                if (SingletonBase<ChartEvents>.Instance.OnRecord != null)
                {
                    SingletonBase<ChartEvents>.Instance.OnRecord(prevInfo, DataConvertUtility.ConvertToInstance(chartInfo) as ChartInfo);
                }
            }
        }
        /// <summary>
        /// 更新智能编辑中的图表
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        private static void UpdateChart(int rowIndex, int columnIndex)
        {
            // Redraws the chart from the changed ChartInfo before the edit panel reads it again.
            // Rows and columns are passed as data indexes and shifted by 1 here into table
            // coordinates.
            _itemChart.UpdateChart();
            GraphAndChart graphChart = _itemChart.Root.GetComponentInChildren<GraphAndChart>();
            graphChart.RefreshEditChartPanel(_itemChart);
            graphChart.SetCurrCellItem(rowIndex + 1, columnIndex + 1);
        }
        private static void SetCellDefaultValue(List<ChartTableCell> list)
        {
            // The default is the vertical axis boundary maximum minus its main unit. For example,
            // 100 - 20 gives 80, which is formatted by ChartUtility.FloatToString.
            string value = ChartUtility.FloatToString(chartInfo.chartVerticalAxisData.BoundaryMaxValue - chartInfo.chartVerticalAxisData.MainUnit);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].Value = value;
            }
        }
    }
}
