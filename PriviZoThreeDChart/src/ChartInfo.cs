/*
 * Holds the settings and data of one 3D chart, and keeps its table and its per-series materials in
 * step. SetChartInfo fills a ChartTable from a template's two-dimensional data. In that table, row
 * 0 carries the column names, column 0 carries the row names, and the other cells carry the
 * values. It also builds one material per data column for histogram and line charts, or one per
 * data row for pie charts. Structural edits go through ChartInfo, which lets ChartTable enforce
 * size limits and renumber cells, then inserts or removes the matching material at table index
 * minus one.
 */
using PriviZo.DataProvider.DataConvert;
using PriviZo.ThreeDChart;
using System;
using System.Collections.Generic;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// Serializable so the whole chart description, table and title included, is stored as one
    /// object.
    /// </summary>
    [Serializable]
    public class ChartInfo
    {
        /// <summary>
        /// A fresh GUID string per instance, set in the constructor and passed as the key to
        /// ChartMaterialPool.Delete when a row's or column's material is dropped.
        /// </summary>
        public string chartId;
        public ChartTable table;
        public ChartVerticalAxisData chartVerticalAxisData;
        /// <summary>
        /// Indexed by data series: entry k belongs to table column k+1 for histogram and line
        /// charts and to table row k+1 for pie charts, because index 0 of the table holds names.
        /// </summary>
        public List<ChartMaterialInfo> materials;

        public ChartType chartType;
        /// <summary>
        /// Copied from the template's chartId; the value 2 selects the doubled depth in GetDepth
        /// and the ring-shaped pie in SetChartInfo.
        /// </summary>
        public int childChartIndex;

        public ChartTitle chartTitle;

        public float width;
        public float height;

        public float itemWidth;
        public float itemHeight;
        /// <summary>
        /// Raw depth read from ChartConfig in SetChartInfo; callers read it through GetDepth, which
        /// may double it.
        /// </summary>
        public float Depth;

        public float outerCircleRadius;
        public float innerCircleRadius;
        public float pieSectorStartAngle;

        public float leftPadding;
        public float rightPadding;
        public float topPadding;
        public float bottomPadding;


        public bool is3D;

        /// <summary>
        /// Returns twice Depth for histogram and line charts whose childChartIndex is 2, otherwise
        /// Depth itself; with Depth 0.6 such a chart reports 1.2.
        /// </summary>
        public float GetDepth()
        {
            if (chartType == ChartType.Histogram && childChartIndex == 2)
            {
                return Depth * 2;
            }
            else if (chartType == ChartType.Line && childChartIndex == 2)
            {
                return Depth * 2;
            }
            return Depth;
        }

        public string imagePath;
        [Regardless]
        public Material[] chartMat;
        [Regardless]
        public Material[] chartLegendMat;

        /// <summary>
        /// Starts with an empty table and material list and a title whose font size comes from the
        /// ChartConfig singleton, so that singleton must be available before any ChartInfo is
        /// created.
        /// </summary>
        public ChartInfo()
        {
            chartId = Guid.NewGuid().ToString();
            table = new ChartTable();
            chartVerticalAxisData = new ChartVerticalAxisData();
            materials = new List<ChartMaterialInfo>();
            chartTitle = new ChartTitle();
            chartTitle.title = new PriviZo.FlyingText3D.ItemText.ItemDataText();
            chartTitle.fontSize=SingletonBase<ChartConfig>.Instance.titleTextSize;
        }

        /// <summary>
        /// Replaces table and materials wholesale from the template; the previous objects are
        /// dropped without being passed to ChartMaterialPool. For pie charts width must already be
        /// set, since the outer radius is read from it here.
        /// </summary>
        public void SetChartInfo(ChartTemplate chartTemplate)
        {
            this.chartType = chartTemplate.chartType;
            this.childChartIndex = chartTemplate.chartId;
            Depth = SingletonBase<ChartConfig>.Instance.chartDepth;

            chartTitle.isShow = true;

            var table = new ChartTable();
            var materials = new List<ChartMaterialInfo>();
            table.Rows = new List<ChartTableRow>();
            // Dimension 0 of chartData is rows and dimension 1 is columns, header row and name
            // column included, so a 4 by 3 array gives three data rows and two data columns.
            table.rowCount = chartTemplate.chartData.GetLength(0);
            table.columnCount = chartTemplate.chartData.GetLength(1);
            switch (chartType)
            {
                case ChartType.Histogram:
                    {
                        // One material per data column, skipping the name column; template names
                        // are used in order, and columns beyond the template's list fall back to
                        // ChartUtility's solid colour for that index.
                        for (int i = 0; i < table.columnCount - 1; i++)
                        {
                            if (i < chartTemplate.chartMaterial.Length)
                            {
                                materials.Add(GetChartMaterial(chartTemplate.chartMaterial[i]));
                            }
                            else
                            {
                                var m = new ChartMaterialInfo();
                                m.materialType = ChartMaterialType.Color;
                                m.color1 = ChartUtility.DataColumnSolidColor(i);
                                materials.Add(m);
                            }
                        }
                    }
                    break;
                case ChartType.Pie:
                    {
                        // Pie charts colour each slice, that is each data row, so the count here
                        // is rowCount minus one instead of columnCount minus one.
                        for (int i = 0; i < table.rowCount - 1; i++)
                        {
                            if (i < chartTemplate.chartMaterial.Length)
                            {
                                materials.Add(GetChartMaterial(chartTemplate.chartMaterial[i]));
                            }
                            else
                            {
                                var m = new ChartMaterialInfo();
                                m.materialType = ChartMaterialType.Color;
                                m.color1 = ChartUtility.DataColumnSolidColor(i);
                                materials.Add(m);
                            }
                        }
                        // With width 10 the outer radius is 5, and a childChartIndex of 2 gives an
                        // inner radius of 1, making a ring; any other index gives a full disc.
                        pieSectorStartAngle = 160;
                        outerCircleRadius = width * 0.5f;
                        if (childChartIndex == 2)
                        {
                            innerCircleRadius = outerCircleRadius * 0.2f;
                        }
                        else
                        {
                            innerCircleRadius = 0;
                        }
                    }
                    break;
                // Line shares the default branch, so a chart type with no case of its own also
                // gets one material per data column.
                case ChartType.Line:
                default:
                    {
                        for (int i = 0; i < table.columnCount - 1; i++)
                        {
                            if (i < chartTemplate.chartMaterial.Length)
                            {
                                materials.Add(GetChartMaterial(chartTemplate.chartMaterial[i]));
                            }
                            else
                            {
                                var m = new ChartMaterialInfo();
                                m.materialType = ChartMaterialType.Color;
                                m.color1 = ChartUtility.DataColumnSolidColor(i);
                                materials.Add(m);
                            }
                        }
                    }
                    break;
            }

            // Copies every cell, header row and name column included, and stamps each with its
            // grid position, which GetTableValues and GetRowNames later read.
            for (int i = 0; i < table.rowCount; i++)
            {
                var row = new ChartTableRow();
                row.RowItems = new List<ChartTableCell>();
                for (int j = 0; j < table.columnCount; j++)
                {
                    var cell = new ChartTableCell();
                    cell.Value = chartTemplate.chartData[i, j];
                    cell.RowIndex = i;
                    cell.ColumnIndex = j;
                    row.RowItems.Add(cell);
                }
                table.Rows.Add(row);
            }

            // The locals shadow the fields of the same names; only these two lines store the new
            // table and materials on the instance.
            this.table = table;
            this.materials = materials;
        }

        /// <summary>
        /// Searches every group of ChartTemplateData.ChartColorList for the first entry whose
        /// colorName matches, and returns null when none does; SetChartInfo adds that null to the
        /// list as it is.
        /// </summary>
        ChartMaterialInfo GetChartMaterial(string colorName)
        {
            var chartColorList = ChartTemplateData.ChartColorList;
            for (int i = 0; i < chartColorList.Count; i++)
            {
                var li = chartColorList[i];
                for (int j = 0; j < li.Count; j++)
                {
                    ChartColor chartColor = li[j];
                    if (chartColor.colorName == colorName)
                    {
                        var cm = new ChartMaterialInfo();
                        // colorType is cast straight to ChartMaterialType; a value matching none
                        // of the three cases yields a material left at its defaults.
                        var type = (ChartMaterialType)chartColor.colorType;
                        switch (type)
                        {
                            case ChartMaterialType.Color:
                                cm.materialType = ChartMaterialType.Color;
                                cm.color1 = MathfHelper.ParseHexstringToColor(chartColor.colorData);
                                break;
                            case ChartMaterialType.Gradient:
                                cm.materialType = ChartMaterialType.Gradient;
                                // A gradient's colorData must split on commas into exactly three
                                // parts; parts 1 and 2 become the two colours and part 0 is not
                                // read. Any other count leaves both colours at their defaults.
                                var cs = chartColor.colorData.Split(',');
                                if (cs.Length == 3)
                                {
                                    cm.color1 = MathfHelper.ParseHexstringToColor(cs[1]);
                                    cm.color2 = MathfHelper.ParseHexstringToColor(cs[2]);
                                }
                                break;
                            case ChartMaterialType.Texture:
                                cm.materialType = ChartMaterialType.Texture;
                                // For textures the colorData string is stored as is, not parsed.
                                cm.texture = chartColor.colorData;
                                break;
                        }
                        return cm;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Width minus the left and right padding; with width 10 and paddings 1 and 1.5 this gives
        /// 7.5. The result is not clamped, so large paddings make it negative.
        /// </summary>
        public float DrawAreaWidth
        {
            get
            {
                var drawAreaWidth = width - (leftPadding + rightPadding);
                return drawAreaWidth;
            }
        }

        public float DrawAreaHeight
        {
            get
            {
                var drawAreaHeight = height - (topPadding + bottomPadding);
                return drawAreaHeight;
            }
        }

        /// <summary>
        /// A third of GetDepth, so the doubling for child chart 2 carries through: Depth 0.6 gives
        /// 0.2, or 0.4 when doubled.
        /// </summary>
        public float DrawAreaDepth
        {
            get
            {
                var drawAreaDepth = GetDepth() *0.3333333f;
                return drawAreaDepth;
            }
        }

        /// <summary>
        /// Returns the stored radius as is, with no padding taken off.
        /// </summary>
        public float DrawAreaOuterCircleRadius
        {
            get
            {
                float drawAreaDiameter = outerCircleRadius;
                return drawAreaDiameter;
            }
        }

        public float DrawAreaInnerCircleRadius
        {
            get
            {
                float drawAreaDiameter = innerCircleRadius;
                return drawAreaDiameter;
            }
        }

        /// <summary>
        /// Inserts the row and then keeps the materials in step. Only pie charts colour by row, so
        /// the other charts' materials are left alone when a row is added.
        /// </summary>
        public void InsertRow(int insertIndex, ChartTableRow chartTableRow)
        {
            // ChartTable checks the per-type row limit and the index range; when it refuses, the
            // materials are left unchanged too.
            var isSuccess = table.InsertRow(chartType, insertIndex, chartTableRow);
            if (isSuccess)
            {
                if (chartType == ChartType.Pie)
                {
                    // Table row r maps to material r minus one because row 0 is the header, so
                    // inserting at index 0 adds no material. The new entry is a field-by-field
                    // copy of the preceding data row's material, or of the first when inserting at
                    // row 1: insertIndex 3 copies materials[1] into position 2.
                    var materialIndex = insertIndex - 1;
                    if (materialIndex >= 0)
                    {
                        var m = materials[Math.Max(materialIndex - 1, 0)];
                        var c = new ChartMaterialInfo();
                        c.materialType = m.materialType;
                        c.color1 = m.color1;
                        c.color2 = m.color2;
                        c.texture = m.texture;
                        materials.Insert(materialIndex, c);
                    }
                }
            }
        }

        public void RemoveRow(int removeIndex)
        {
            // ChartTable refuses to go below two rows, so a pie keeps its header and at least one
            // slice. The matching material, at removeIndex minus one, goes to
            // ChartMaterialPool.Delete under this chart's id before it leaves the list.
            var isSuccess = table.RemoveRow(removeIndex);
            if (isSuccess)
            {
                if (chartType == ChartType.Pie)
                {
                    if (removeIndex <= materials.Count)
                    {
                        ChartMaterialPool.Delete(chartId, materials[removeIndex - 1]);
                        materials.RemoveAt(removeIndex - 1);
                    }
                }
            }
        }

        public void InsertColumn(int insertIndex, List<ChartTableCell> columnTableCells)
        {
            // Unlike InsertRow, a material is added for every chart type, copied from the
            // preceding data column in the same way; an insert at column 0 adds none.
            var isSuccess = table.InsertColumn(chartType, insertIndex, columnTableCells);
            if (isSuccess)
            {
                var materialIndex = insertIndex - 1;
                if (materialIndex >= 0)
                {
                    var m = materials[Math.Max(materialIndex - 1, 0)];
                    var c = new ChartMaterialInfo();
                    c.materialType = m.materialType;
                    c.color1 = m.color1;
                    c.color2 = m.color2;
                    c.texture = m.texture;
                    materials.Insert(materialIndex, c);
                }
            }
        }

        public void RemoveColumn(int removeIndex)
        {
            // Mirrors RemoveRow with the roles swapped: only non-pie charts, whose materials
            // follow columns, lose the material at removeIndex minus one.
            var isSuccess = table.RemoveColumn(removeIndex);
            if (isSuccess)
            {
                if (chartType != ChartType.Pie)
                {
                    if (removeIndex <= materials.Count)
                    {
                        ChartMaterialPool.Delete(chartId, materials[removeIndex - 1]);
                        materials.RemoveAt(removeIndex - 1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A grid of string cells stored as a list of rows. rowCount and columnCount include the header
    /// row and name column and are kept by hand, so code that assigns Rows directly must update
    /// them itself.
    /// </summary>
    [Serializable]
    public class ChartTable
    {
        public List<ChartTableRow> Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }
        public int columnCount;
        public int rowCount;
        /// <summary>
        /// Upper bounds on rowCount and columnCount, header row and name column included, checked
        /// before growing the table; a pie's column limit of 2 allows only the name column and one
        /// value column.
        /// </summary>
        public const int LimitHistogramRow = 20;
        public const int LimitHistogramColumn = 6;
        public const int LimitLineRow = 20;
        public const int LimitLineColumn = 6;
        public const int LimitPieRow = 20;
        public const int LimitPieColumn = 2;
        List<ChartTableRow> _rows = new List<ChartTableRow>();

        /// <summary>
        /// Builds a rowCount minus one by columnCount minus one array and places each value by its
        /// cell's own RowIndex and ColumnIndex, not its list position, so those indices must be
        /// current. A 3 by 4 table gives a 2 by 3 array, with cell (1,1) landing at [0,0]. Text
        /// that float.TryParse rejects is logged and leaves 0 in its slot.
        /// </summary>
        public float[,] GetTableValues()
        {
            var items = new float[rowCount - 1, columnCount - 1];
            for (int i = 0; i < _rows.Count; i++)
            {
                var row = _rows[i];
                for (int j = 0; j < row.RowItems.Count; j++)
                {
                    var cell = row.RowItems[j];
                    if (cell.RowIndex > 0 && cell.ColumnIndex > 0)
                    {
                        bool isSuccess = float.TryParse(cell.Value, out float floatResult);
                        if (isSuccess)
                        {
                            items[cell.RowIndex - 1, cell.ColumnIndex - 1] = floatResult;
                        }
                        else
                        {
                            Debug.LogError("Parse Table Value: Can't parse table value to float type." + cell.Value);
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Takes, for each row after the header, the first cell whose ColumnIndex is 0; a row with
        /// no such cell leaves null in its slot.
        /// </summary>
        public string[] GetRowNames()
        {
            var items = new string[rowCount - 1];
            for (int i = 1; i < _rows.Count; i++)
            {
                var row = _rows[i];
                for (int j = 0; j < row.RowItems.Count; j++)
                {
                    var cell = row.RowItems[j];
                    if (cell.ColumnIndex == 0)
                    {
                        items[i - 1] = cell.Value;
                        break;
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Reads header cells 1 to columnCount minus one; with no rows at all the array comes back
        /// full of nulls.
        /// </summary>
        public string[] GetColumnNames()
        {
            var items = new string[columnCount - 1];
            if (_rows.Count > 0)
            {
                for (int i = 1; i < columnCount; i++)
                {
                    var cell = _rows[0].RowItems[i];
                    items[i - 1] = cell.Value;
                }
            }
            return items;
        }

        /// <summary>
        /// Writes only when both indices are below the stored counts; otherwise the call has no
        /// effect.
        /// </summary>
        public void SetData(int rowIndex, int columnIndex, string value)
        {
            if (rowIndex < rowCount && columnIndex < columnCount)
            {
                _rows[rowIndex].RowItems[columnIndex].Value = value;
            }
        }

        /// <summary>
        /// Bounds are checked against the actual lists rather than the stored counts, and null is
        /// returned for any position out of range; GetRow below does the same.
        /// </summary>
        public ChartTableCell GetTableCell(int rowIndex, int columnIndex)
        {
            if (0 <= rowIndex && rowIndex < _rows.Count)
            {
                var row = _rows[rowIndex];
                if (0 <= columnIndex && columnIndex < row.RowItems.Count)
                {
                    return row.RowItems[columnIndex];
                }
            }
            return null;
        }

        public ChartTableRow GetRow(int rowIndex)
        {
            if (0 <= rowIndex && rowIndex < _rows.Count)
            {
                return _rows[rowIndex];
            }
            return null;
        }

        /// <summary>
        /// Collects the cell at columnIndex from each row long enough to have it, so the list can
        /// be shorter than Rows. With clone true each entry is the result of the cell's Clone
        /// instead of the cell itself.
        /// </summary>
        public List<ChartTableCell> GetColumn(int columnIndex,bool clone = false)
        {
            var cells = new List<ChartTableCell>();
            for (int i = 0; i < _rows.Count; i++)
            {
                var row = _rows[i];
                if (0 <= columnIndex && columnIndex < row.RowItems.Count)
                {
                    var cell = row.RowItems[columnIndex];
                    if (clone)
                    {
                        cell = (ChartTableCell)cell.Clone();
                    }
                    cells.Add(cell);
                }
            }
            return cells;
        }

        /// <summary>
        /// Allowed only while rowCount is below the limit for chartType, and any chart type without
        /// a case is refused. insertIndex may equal the row count to append. The row is stored as
        /// given, and its cells' indices are rewritten afterwards.
        /// </summary>
        public bool InsertRow(ChartType chartType, int insertIndex, ChartTableRow chartTableRow)
        {
            bool canInsert = false;
            switch (chartType)
            {
                case ChartType.Histogram:
                    canInsert = rowCount < LimitHistogramRow;
                    break;
                case ChartType.Line:
                    canInsert = rowCount < LimitLineRow;
                    break;
                case ChartType.Pie:
                    canInsert = rowCount < LimitPieRow;
                    break;
            }
            if (canInsert && 0 <= insertIndex && insertIndex <= _rows.Count)
            {
                _rows.Insert(insertIndex, chartTableRow);
                rowCount++;
                ResetTableCellPosition();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refuses once rowCount is 2 or less, so the header and one data row remain.
        /// </summary>
        public bool RemoveRow(int removeIndex)
        {
            if (rowCount > 2 && 0 <= removeIndex && removeIndex < _rows.Count)
            {
                _rows.RemoveAt(removeIndex);
                rowCount--;
                ResetTableCellPosition();
                return true;
            }
            return false;
        }

        public bool InsertColumn(ChartType chartType, int insertIndex, List<ChartTableCell> columnTableCells)
        {
            bool canInsert = false;
            switch (chartType)
            {
                case ChartType.Histogram:
                    canInsert = columnCount < LimitHistogramColumn;
                    break;
                case ChartType.Line:
                    canInsert = columnCount < LimitLineColumn;
                    break;
                case ChartType.Pie:
                    canInsert = columnCount < LimitPieColumn;
                    break;
            }
            if (canInsert)
            {
                // The column must supply exactly one cell per row; cells are matched to rows by
                // position.
                if (columnTableCells.Count != _rows.Count)
                {
                    Debug.LogWarning("Can't insert table column data. Because insert column data length is invalid.");
                    return false;
                }
                bool isInsert = false;
                for (int i = 0; i < _rows.Count; i++)
                {
                    var row = _rows[i];
                    // A row too short for insertIndex is skipped, yet columnCount still grows by
                    // one if any row took its cell.
                    if (0 <= insertIndex && insertIndex <= row.RowItems.Count)
                    {
                        row.RowItems.Insert(insertIndex, columnTableCells[i]);
                        isInsert = true;
                    }
                }

                if (isInsert)
                {
                    columnCount++;
                    ResetTableCellPosition();
                    return true;
                }
            }
            return false;
        }

        public bool RemoveColumn(int removeIndex)
        {
            // Keeps the name column and at least one value column; a removeIndex that no row
            // reaches leaves the table untouched and returns false.
            if (columnCount > 2)
            {
                var removeSuccess = false;
                for (int i = 0; i < _rows.Count; i++)
                {
                    var row = _rows[i];
                    if (0 <= removeIndex && removeIndex < row.RowItems.Count)
                    {
                        row.RowItems.RemoveAt(removeIndex);
                        removeSuccess = true;
                    }
                }

                if (removeSuccess)
                {
                    columnCount--;
                    ResetTableCellPosition();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rewrites each cell's RowIndex and ColumnIndex to its list position. Every insert and
        /// remove calls it, since GetTableValues and GetRowNames read these indices and would
        /// otherwise use stale positions.
        /// </summary>
        void ResetTableCellPosition()
        {
            for (int i = 0; i < _rows.Count; i++)
            {
                var row = _rows[i];
                for (int j = 0; j < row.RowItems.Count; j++)
                {
                    var table = row.RowItems[j];
                    table.RowIndex = i;
                    table.ColumnIndex = j;
                }
            }
        }
    }

    /// <summary>
    /// Title settings; ChartInfo's constructor sets fontSize from ChartConfig and SetChartInfo
    /// turns isShow on.
    /// </summary>
    [Serializable]
    public class ChartTitle
    {
        public bool isShow;
        public ItemDataText title;
        public float fontSize;
    }
}
