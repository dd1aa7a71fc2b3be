/*
 * Draws a pie or ring chart from the first column of the table. Each row becomes one sector whose
 * angle is its absolute value's share of valueRange times 360, and sectors are laid one after
 * another from pieSectorStartAngle. The radii are first shrunk to fit the smaller side of the draw
 * area, and the new values are written back into chartInfo. Sectors reuse the children of
 * SectorNode by index, and surplus ones are destroyed. Labels are all destroyed up front and
 * recreated as percentages placed inside each sector's middle.
 */
using UnityEngine;
using UnityEngine.Events;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 普通饼状图
    /// </summary>
    public class NormalPieChart : PieChartBase
    {
        public override GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, PieChartType pieChartType)
        {
            //图标节点
            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);

            //图表值
            float[,] tableValues = chartInfo.table.GetTableValues();

            Transform sectorNode = ChartUtility.GetNode("SectorNode", drawArea);
            Transform drawAreaTextNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);
            // Labels are not reused, so all of them are removed before the loop creates one per
            // row.
            ChartUtility.DestroyChildFrom(0, drawAreaTextNode);

            int nRows = tableValues.GetLength(0);
            int nColumns = tableValues.GetLength(1);

            //饼状图位于同一行的数据列总值
            float[] rangeValues = ChartTableValueRange.CalcColumnValuesIgnoreSign (tableValues);
            // An empty result makes the range 0, which gives every sector an angle of 0 and hides
            // it.
            float valueRange = rangeValues.Length > 0 ? rangeValues[0] : 0;

            //绘图区域：宽/高 且选最小
            float drawingAreaSize = chartInfo.DrawAreaWidth< chartInfo.DrawAreaHeight ? chartInfo.DrawAreaWidth : chartInfo.DrawAreaHeight;

            //圆环扇形大小适配
            if (chartInfo.outerCircleRadius * 2f > drawingAreaSize)
            {
                // Example: drawing size 10, outer 8 and inner 4 give ratio 0.625, then outer 4.8
                // and inner 2.5. The shrunk radii stay in chartInfo for later draws.
                float drawingSizeToArea = drawingAreaSize / (chartInfo.outerCircleRadius * 2f);
                chartInfo.outerCircleRadius = drawingAreaSize * 0.48f;
                chartInfo.innerCircleRadius *= drawingSizeToArea;
            }

            // One material per row, since each row is a sector.
            Material[] categoryDataColumnMaterials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, nRows);
            chartInfo.chartMat = categoryDataColumnMaterials;

            float pieChartOuterRadius = chartInfo.DrawAreaOuterCircleRadius;
            float pieChartInnerRadius = chartInfo.DrawAreaInnerCircleRadius;

            int dataColumnIndex = 0;

            float lastAngle = chartInfo.pieSectorStartAngle;
            for (int i = 0; i < nRows; i++)
            {
                // j < 1 limits each row to column 0.
                for (int j = 0; j < nColumns && j < 1; j++)
                {
                    //得到单个DataColumn节点
                    GameObject dataColumn = null;
                    if (dataColumnIndex < sectorNode.childCount)
                    {
                        dataColumn = sectorNode.GetChild(dataColumnIndex).gameObject;
                    }

                    float columnValue = Mathf.Abs(tableValues[i, j]);
                    if (columnValue < 0)
                    {
                        //负数没得计算扇形角度
                        Debug.LogWarning("Pie Chart: Have data column value less than zero." + columnValue);
                        columnValue = 0;
                    }

                    //取慢扇形角度
                    float angle = Mathf.Approximately(valueRange, 0) ? 0 : columnValue / valueRange * 360;

                    // Example: valueRange 180 with values 30, 60 and 90 gives angles of 60, 120
                    // and 180 degrees.
                    dataColumn = GenerateSector.GetModel(dataColumn, pieChartOuterRadius, pieChartInnerRadius,
                    chartInfo.DrawAreaDepth, angle, categoryDataColumnMaterials[i]);

                    //扇形角度为0时，不生成
                    Transform trans = dataColumn.transform;
                    // A zero-angle sector is hidden but still uses its index, which keeps children
                    // aligned with rows.
                    if (Mathf.Approximately(angle, 0))
                    {
                        AppUtility.SetActive(dataColumn, false);
                    }
                    else
                    {
                        AppUtility.SetActive(dataColumn, true);
                    }

                    if (trans.parent == null)
                    {
                        trans.SetParent(sectorNode, false);
                    }

                    trans.localPosition = Vector3.zero;
                    ChartUtility.OffsetPadding(chartInfo, trans);
                    // A negative z rotation turns each sector to where the previous one ended.
                    // Example: start 90 with angles 60 and 120 gives −90 and −150.
                    trans.localRotation = Quaternion.Euler(0, 0, -lastAngle);

                    DataColumn dc = ChartUtility.GetComponent<DataColumn>(dataColumn);
                    dc.chartInfo = chartInfo;
                    dc.rowIndex = i;
                    dc.columnIndex = j;
                    dc.value = columnValue;
                    dc.valueLength = valueRange;
                    dc.angle = angle;
                    dc.depth = chartInfo.DrawAreaDepth;
                    dc.outerCircleRadius = pieChartOuterRadius;
                    dc.innerCircleRadius = pieChartInnerRadius;

                    dc.onMouseDown.RemoveAllListeners();
                    dc.onMouseDown.AddListener(OnMouseDownDataColumn);

                    //显示文本
                    TextInfo ti = ChartUtility.GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize,
                    (angle / 360).ToString("p"),
                    Justify.Center);
                    // Format "p" shows the share as a percentage, so 60 degrees gives 16.67 with
                    // the current culture's percent sign.
                    GameObject tOut = FlyingText.GetObject(null, null,ti);
                    tOut.transform.SetParent(drawAreaTextNode, false);

                    //向量中心点偏移半个角度
                    Vector3 offsetSectorVector = Quaternion.AngleAxis(angle * 0.5f, trans.TransformDirection(Vector3.back)) 
                        * trans.TransformDirection(Vector3.up) * trans.lossyScale.x;
                    //与层级成比例设置文本尺寸
                    float textSizeRadius = (pieChartOuterRadius - pieChartInnerRadius) * 0.618f + pieChartInnerRadius;
                    // The transform's world up, turned by half the sector angle about its world
                    // back axis, points into the sector's middle, and lossyScale.x converts the
                    // local radius to world units. The radius is 61.8% of the ring width out from
                    // the inner edge: inner 2 and outer 4 give 3.236.
                    tOut.transform.position = offsetSectorVector * textSizeRadius + trans.position;

                    // This runs after the world position is set and pushes the label toward
                    // negative z by half of depth plus 0.5, in front of the sector face.
                    tOut.transform.localPosition += new Vector3(0, 0, -(chartInfo.DrawAreaDepth+0.5f)*0.5f);
                    // Hidden zero sectors add nothing, so the next sector starts where the last
                    // visible one ended.
                    lastAngle += angle;

                    dataColumnIndex++;
                }
            }
            ChartUtility.DestroyChildFrom(dataColumnIndex, sectorNode);

            return chartObj;
        }
    }
}
