/*
 * Builds a stacked line chart: the table is first converted by UpGradeTableToStack, then every
 * cell becomes a sphere marker placed by row and value, with a value label to its right.
 * Consecutive rows of one column are joined by cylinders, one coloured series per column. Markers,
 * labels and cylinders reuse node children by running index, create new ones when short, and have
 * surplus children destroyed before the three nodes are recentred. Each marker's DataColumn
 * records its cell and forwards clicks to OnMouseDownDataColumn.
 */
using UnityEngine;
using UnityEngine.Events;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 堆积折线图图表
    /// </summary>
    public class StackLineChart : LineChartBase
    {
        public override GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, LineChartType lineChartType)
        {
            //图表节点
            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);
            Transform lineNode = ChartUtility.GetNode("LineNode", drawArea);
            Transform dataColumnControlNode = ChartUtility.GetNode("LineControlNode", drawArea);
            Transform drawAreaTextNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);

            //图表值
            float[,] tableValues = chartInfo.table.GetTableValues();
            // Only the array passed in is read afterwards, so heights, labels and DataColumn
            // values all use the table as this call leaves it.
            ChartUtility.UpGradeTableToStack(tableValues);
            int nRows = tableValues.GetLength(0);
            int nColumns = tableValues.GetLength(1);

            //绘图区域：宽/高
            float drawAreaWidth = chartInfo.DrawAreaWidth;
            float drawAreaHeight = chartInfo.DrawAreaHeight;

            //坐标轴值区域范围
            float valueRange = chartInfo.chartVerticalAxisData.BoundaryRangeValue;

            //图表设置的柱子宽度，用来模拟折线的粗细
            float width = SingletonBase<ChartConfig>.Instance.lineChartWidth;
            //柱子的材质
            Material[] categoryDataColumnMaterials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, nColumns);
            chartInfo.chartMat = categoryDataColumnMaterials;

            //每行数据列组数据之间的间隔
            float plotGap = drawAreaWidth / (nRows + 1);
            Vector3[,] linePoints = new Vector3[nRows, nColumns];

            int dataColumnIndex = 0;
            for (int i = 0; i < nRows; i++)
            {
                for (int j = 0; j < nColumns; j++)
                {
                    //计算数据列高度                
                    float height = 0;
                    // With a zero axis range every marker stays at height 0 rather than dividing
                    // by zero.
                    if (!Mathf.Approximately(valueRange, 0))
                    {
                        // BoundaryMinValue sits at 0, and one valueRange above it reaches
                        // drawAreaHeight. Example: min 10, range 50, height 4 and value 35 give 2.
                        height = (tableValues[i, j] - chartInfo.chartVerticalAxisData.BoundaryMinValue) * (drawAreaHeight / valueRange);
                    }

                    // The margin term centres the draw area in the chart, and rows get equal gaps
                    // with one spare at each end: width 12 and 3 rows give x offsets 3, 6 and 9.
                    linePoints[i, j] = new Vector3((chartInfo.width - drawAreaWidth) * 0.5f, (chartInfo.height - drawAreaHeight) * 0.5f, 0) +
                        new Vector3(plotGap * (i + 1), height, 0);

                    //取得单个DataColumn节点
                    GameObject dataColumn = null;
                    // The running index reuses the same child for the same cell on every redraw.
                    if (dataColumnIndex < dataColumnControlNode.childCount)
                    {
                        dataColumn = dataColumnControlNode.GetChild(dataColumnIndex).gameObject;
                    }
                    else
                    {
                        dataColumn = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    }

                    // Only a newly created sphere has no parent yet.
                    if (dataColumn.transform.parent == null)
                    {
                        dataColumn.transform.SetParent(dataColumnControlNode, false);
                    }

                    //存储下图层材质，取出该图层材质给渲染器组件进行渲染
                    dataColumn.transform.localScale = new Vector3 (width * 3.5f, width * 3.5f, width * 3.5f);
                    dataColumn.transform.localPosition = linePoints[i, j];
                    MeshRenderer meshRenderer = dataColumn.GetComponent<MeshRenderer>();
                    if (meshRenderer != null)
                    {
                        // The material follows the column, so one series has one colour.
                        meshRenderer.material = categoryDataColumnMaterials[j];
                    }

                    DataColumn dc = ChartUtility.GetComponent<DataColumn>(dataColumn);
                    dc.chartInfo = chartInfo;
                    dc.rowIndex = i;
                    dc.columnIndex = j;
                    dc.value = tableValues[i, j];
                    dc.valueLength = valueRange;
                    dc.width = 0f;
                    // The minimum cancels out, leaving value × drawAreaHeight / valueRange. This
                    // division has no zero-range guard, so a zero range produces infinity or NaN.
                    dc.height = height + chartInfo.chartVerticalAxisData.BoundaryMinValue * (drawAreaHeight / valueRange);
                    dc.depth = chartInfo.DrawAreaDepth;

                    // Removing the old handlers first keeps reused markers from calling
                    // OnMouseDownDataColumn more than once per click.
                    dc.onMouseDown.RemoveAllListeners();
                    dc.onMouseDown.AddListener(OnMouseDownDataColumn);

                    //显示文本
                    GameObject dataColumnText = ChartUtility.CreateTextTip(drawAreaTextNode,
                    ChartUtility.DecimalApproximation(tableValues[i, j]),dataColumnIndex);

                    // The label goes right of the marker centre, by 0.7 of the marker scale plus
                    // half the label width, at the marker's height.
                    dataColumnText.transform.localPosition = dataColumn.transform.localPosition + new Vector3(dataColumn.transform.localScale.x * 0.7f+
                        dataColumnText.GetComponent<TextObjectInfo>().realWidth*0.5f, 0, 0);
                    dataColumnIndex++;
                }
            }
            //绘制折线
            int lineIndex = 0;
            for (int j = 0; j < nColumns; j++)
            {
                // nRows − 1 segments per column; a single row leaves no lines.
                for (int i = 1; i < nRows; i++)
                {
                    //两个线数据列位置
                    Vector3 start = linePoints[i - 1, j];
                    Vector3 end = linePoints[i, j];
                    GameObject line = null;
                    if (lineIndex < lineNode.childCount)
                    {
                        line = lineNode.GetChild(lineIndex).gameObject;
                    }
                    line = GenerateCylinder.GetModel(line, width * 0.5f, Vector3.Distance(start, end), categoryDataColumnMaterials[j], true, 18, false);

                    if (line.transform.parent == null)
                    {
                        line.transform.SetParent(lineNode, false);
                    }

                    //设置线的角度和位置
                    line.transform.localRotation = Quaternion.Euler(0, 0, -Vector3.Angle(Vector3.up, end - start));
                    line.transform.localPosition = (start + end) * 0.5f;
                    lineIndex++;
                }
            }
            //销毁子节点
            ChartUtility.DestroyChildFrom(lineIndex, lineNode);
            ChartUtility.DestroyChildFrom(dataColumnIndex, dataColumnControlNode);
            ChartUtility.DestroyChildFrom(dataColumnIndex, drawAreaTextNode);

            ChartUtility.ToCenter(chartInfo, lineNode);
            ChartUtility.ToCenter(chartInfo, dataColumnControlNode);
            ChartUtility.ToCenter(chartInfo, drawAreaTextNode);

            return chartObj;
        }
    }
}
