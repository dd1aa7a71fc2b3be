/*
 * Builds a 100 percent stacked column chart with one stack per table row and one block per table
 * column. Each value is scaled so that the row's positive sum minus its negative sum fills the
 * draw area height. Positive blocks stack upward and negative blocks stack downward from a shared
 * baseline. When the data has negative values, all heights are shrunk and the baseline is raised
 * in steps of one fifth of the scaled height, enough to fit the most negative row. Cubes under
 * HistogramModel are reused in order, leftover cubes are destroyed, and the group is centered at
 * the end.
 */
using System;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 百分比堆積圖
    /// </summary>
    public class PercentageStackedColumnHistogram : HistogramBase
    {
        /// <summary>
        /// 產生百分比柱狀圖
        /// </summary>
        /// <param name="chartObj"></param>
        /// <param name="chartInfo"></param>
        /// <param name="barGraphType"></param>
        /// <returns></returns>
        public override GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, HistogramType barGraphType)
        {
            float minValue;
            float maxValue;
            float minVerticalValue;
            float maxVerticalValue;

            // Calc Range
            float[,] tableValues = chartInfo.table.GetTableValues();
            // Of the outputs, minValue is the one that decides below whether room is made for
            // negative blocks.
            ChartTableValueRange.CalcRange(tableValues, ChartType.Histogram, (int)barGraphType, out minValue, out maxValue, out minVerticalValue, out maxVerticalValue);

            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);
            //Get Value
            Transform histogramModel1 = ChartUtility.GetNode("HistogramModel", drawArea);

            // Get Num And Width
            int rowLength = tableValues.GetLength(0);
            int columnLength = tableValues.GetLength(1);
            // There is a single slot per category, so every block of a row shares one x position
            // and the blocks stack instead of sitting side by side.
            int width = 1;      // Width Only Has 1
            //分正負數
            float[] positiveValues = ChartTableValueRange.PositiveRowValues(tableValues);
            float[] negativeValues = ChartTableValueRange.NegativeRowValues(tableValues);

            float chartHeightScale = 1;
            float minRate = 0;
            // minRate is the most negative ratio of negative to positive sum across rows. It
            // assumes both arrays have the same length; a row whose positive sum is 0 counts as
            // wholly negative.
            for (int i = 0; i < positiveValues.Length; i++)
            {
                float rate = Mathf.Approximately(positiveValues[i], 0)
                    ? (negativeValues[i] < 0 ? -1f : 0f)
                    : negativeValues[i] / positiveValues[i];
                if (rate < minRate)
                {
                    minRate = rate;
                }
            }
            minRate = Mathf.Abs(minRate);
            // childY is the number of one-fifth steps needed below the baseline. For example, a
            // minRate of 0.3 gives ceil(1.5) = 2.
            int childY = Mathf.CeilToInt(minRate / 0.2f);
            if (minValue < 0)
            {
                // With childY = 2, heights are scaled by 5/7 ≈ 0.714, and the baseline is raised
                // by 2/7 of the height further below. As a result a fully positive row still ends
                // at the top edge.
                chartHeightScale = 5f / (5 + childY);

            }

            float baseWidth = chartInfo.DrawAreaWidth;
            float drawAreaHeight = chartInfo.DrawAreaHeight;

            // Init Material
            Material[] materials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, columnLength);
            chartInfo.chartMat = materials;

            // columnPos is half a category slot, and row r is centered at columnPos*(2r+1). For
            // example, a width of 600 with 3 rows gives centers at 100, 300 and 500.
            float columnPos = baseWidth / (rowLength * 2);

            // Category Width
            float totalWidth;
            float paddingWidth;
            ChartUtility.CategoryWidth(baseWidth, rowLength, width, out totalWidth, out paddingWidth);

            // Column Width
            float columnWidth = width == 0 ? 0 : (totalWidth - (width - 1) * paddingWidth) / width;

            // Remove Remained Column
            int i1 = 0;

            // Colunm Pos
            float[] posX = new float[rowLength];
            // posX and negX hold each row's running height on the positive side and the negative
            // side, so each block starts where the previous block of the same sign ended.
            float[] negX = new float[rowLength];

            // Get Column
            for (int row = 0; row < rowLength; row++)
            {
                for (int column = 0; column < columnLength; column++)
                {
                    GameObject cube1 = null;
                    // Reduce Destroy and Instantiate
                    if (i1 < histogramModel1.childCount)
                    {
                        cube1 = histogramModel1.GetChild(i1).gameObject;
                    }

                    // Get Height
                    float height = 0;
                    // The denominator is the row's positive sum minus its negative sum. For
                    // example, a positive sum of 80 and a negative sum of -20 give 100, so a value
                    // of 30 takes 0.3 of the draw area height.
                    float posYtotal = positiveValues[row] - negativeValues[row];
                    if (!Mathf.Approximately(posYtotal, 0))
                    {
                        // A row whose total is near 0 keeps a height of 0 for every block instead
                        // of dividing by zero.
                        height = tableValues[row, column] * (drawAreaHeight / posYtotal);
                    }

                    height *= chartHeightScale;
                    // The clamp keeps any single block within plus or minus the draw area height.
                    if (height > drawAreaHeight)
                    {
                        height = drawAreaHeight;
                    }
                    else if (height < -drawAreaHeight)
                    {
                        height = -drawAreaHeight;
                    }

                    // The block's material follows its column, so each data series keeps one color
                    // across all rows.
                    cube1 = GenerateCube.GetModel(cube1, columnWidth, height, chartInfo.DrawAreaDepth, materials[column]);

                    if (cube1.transform.parent == null)
                    {
                        cube1.transform.SetParent(histogramModel1, false);
                    }

                    Transform dataColumnTran = cube1.transform;

                    // Each block starts from the offset between the chart size and the draw area,
                    // and the row and stack offsets are added to that.
                    dataColumnTran.localPosition = new Vector3(
                        (chartInfo.width - baseWidth) * 0.5f,
                        (chartInfo.height - drawAreaHeight) * 0.5f,
                        0);
                    // Negative values join the downward stack only when the data has negatives.
                    // Their heights are negative, so height*0.5 centers the cube below the running
                    // total, and negX grows downward.
                    if (minValue < 0 && tableValues[row, column] < 0)
                    {
                        dataColumnTran.localPosition += new Vector3(
                            columnPos * ((row + 1) * 2 - 1),
                            height * 0.5f + negX[row],
                            0);
                        negX[row] += height;
                    }
                    else
                    {
                        dataColumnTran.localPosition += new Vector3(
                            columnPos * ((row + 1) * 2 - 1),
                            height * 0.5f + posX[row],
                            0);

                        posX[row] += height;
                    }

                    // This lifts every block by childY/(childY+5) of the height, which is the room
                    // reserved for the negative stacks.
                    if (minValue < 0)
                    {
                        dataColumnTran.localPosition += new Vector3(
                            0,
                            drawAreaHeight * (childY / (childY + 5f)),
                            0);
                    }

                    var dataColumn = ChartUtility.GetComponent<DataColumn>(cube1);
                    dataColumn.chartInfo = chartInfo;
                    dataColumn.rowIndex = row;
                    dataColumn.columnIndex = column;
                    dataColumn.value = tableValues[row, column];
                    // valueLength is fixed at 1 because each value here is read as part of a whole
                    // rather than against an axis total.
                    dataColumn.valueLength = 1;
                    dataColumn.width = columnWidth;
                    dataColumn.height = height;
                    dataColumn.depth = chartInfo.DrawAreaDepth;
                    // Listeners are cleared before one is added, so reused cubes do not collect
                    // duplicate handlers across redraws.
                    dataColumn.onMouseDown.RemoveAllListeners();
                    dataColumn.onMouseDown.AddListener(OnMouseDownDataColumn);

                    i1++;
                }
            }

            // Remove Remained Column
            ChartUtility.DestroyChildFrom(i1, histogramModel1);

            //To Center
            ChartUtility.ToCenter(chartInfo, histogramModel1);

            return chartObj;
        }
    }
}
