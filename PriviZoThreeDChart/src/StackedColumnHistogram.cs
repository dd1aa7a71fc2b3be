using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 堆積柱狀圖: one column a row, its parts stacked up from zero (positive values) or down from
    /// it (negative ones), on the same scale as the vertical axis.
    /// </summary>
    public class StackedColumnHistogram : HistogramBase
    {
        public override GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, HistogramType barGraphType)
        {
            float[,] tableValues = chartInfo.table.GetTableValues();
            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);
            Transform histogramModel = ChartUtility.GetNode("HistogramModel", drawArea);

            int rowLength = tableValues.GetLength(0);
            int columnLength = tableValues.GetLength(1);
            float baseWidth = chartInfo.DrawAreaWidth;
            float drawAreaHeight = chartInfo.DrawAreaHeight;
            float rangeValue = chartInfo.chartVerticalAxisData.BoundaryRangeValue;
            float scale = Mathf.Approximately(rangeValue, 0) ? 0f : drawAreaHeight / rangeValue;
            // The zero line sits above the axis' negative part.
            float zeroY = Mathf.Approximately(rangeValue, 0) ? 0f : Mathf.Abs(Mathf.Min(0, chartInfo.chartVerticalAxisData.BoundaryMinValue)) * scale;

            Material[] materials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, columnLength);
            chartInfo.chartMat = materials;

            float columnPos = baseWidth / (rowLength * 2);
            float columnWidth;
            float paddingWidth;
            ChartUtility.CategoryWidth(baseWidth, rowLength, 1, out columnWidth, out paddingWidth);

            int index = 0;
            for (int row = 0; row < rowLength; row++)
            {
                float up = 0f;
                float down = 0f;
                for (int column = 0; column < columnLength; column++)
                {
                    GameObject cube = index < histogramModel.childCount ? histogramModel.GetChild(index).gameObject : null;
                    float height = tableValues[row, column] * scale;
                    cube = GenerateCube.GetModel(cube, columnWidth, height, chartInfo.DrawAreaDepth, materials[column]);
                    if (cube.transform.parent == null)
                    {
                        cube.transform.SetParent(histogramModel, false);
                    }

                    float bottom = height < 0 ? down : up;
                    cube.transform.localPosition = new Vector3(
                        (chartInfo.width - baseWidth) * 0.5f + columnPos * ((row + 1) * 2 - 1),
                        (chartInfo.height - drawAreaHeight) * 0.5f + zeroY + bottom + height * 0.5f,
                        0);
                    if (height < 0)
                    {
                        down += height;
                    }
                    else
                    {
                        up += height;
                    }

                    var dataColumn = ChartUtility.GetComponent<DataColumn>(cube);
                    dataColumn.chartInfo = chartInfo;
                    dataColumn.rowIndex = row;
                    dataColumn.columnIndex = column;
                    dataColumn.value = tableValues[row, column];
                    dataColumn.valueLength = rangeValue;
                    dataColumn.width = columnWidth;
                    dataColumn.height = height;
                    dataColumn.depth = chartInfo.DrawAreaDepth;
                    dataColumn.onMouseDown.RemoveAllListeners();
                    dataColumn.onMouseDown.AddListener(OnMouseDownDataColumn);
                    index++;
                }
            }

            ChartUtility.DestroyChildFrom(index, histogramModel);
            ChartUtility.ToCenter(chartInfo, histogramModel);
            return chartObj;
        }
    }
}
