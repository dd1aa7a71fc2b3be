/*
 * Builds the bars of a clustered column chart in 3D, one cube or cylinder per table cell. Rows are
 * categories laid side by side along x, and columns are series grouped inside each category. Bar
 * heights scale cell values by the draw area height over the axis span from ChartVerticalAxisData,
 * and the zero line is placed from the axis minimum. Existing children of HistogramModel and
 * DrawAreaTextNode are reused by index. Each bar gets a DataColumn for clicks and a value label,
 * and both nodes are then trimmed and centred through ChartUtility.
 */
using UnityEngine;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 簇状条形图/柱形图
    /// </summary>
    public class ClusterHistogram : HistogramBase
    {
        /// <summary>
        /// 获取簇状条形图/柱形图
        /// </summary>
        /// <param name="chartObj">原始图表数据</param>
        /// <param name="chartInfo">图表数据</param>
        /// <param name="barGraphType">条柱图类型 簇状柱体图 或 簇状圆柱图</param>
        /// <returns></returns>
        public override UnityEngine.GameObject GetChart(UnityEngine.GameObject chartObj, ChartInfo chartInfo, HistogramType barGraphType)
        {
            float[,] tableValue = chartInfo.table.GetTableValues();
            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);
            Transform histogramModel = ChartUtility.GetNode("HistogramModel", drawArea);
            Transform drawAreaTextNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);


            // Rows are categories and columns are series; mergeColumn is the number of bars that
            // share one category slot.
            int row = tableValue.GetLength(0);
            int column = tableValue.GetLength(1);
            int mergeColumn = column;

            float totalDrawAreaWidth = chartInfo.DrawAreaWidth;
            float totalDrawAreaHeight = chartInfo.DrawAreaHeight;

            // 数据范围
            float boundaryRangeValue = chartInfo.chartVerticalAxisData.BoundaryRangeValue;
            
            // 每列材质
            Material[] mat = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, column);
            // There is one material per series column, so every bar of series j uses mat[j]; the
            // array is also kept on chartInfo.
            chartInfo.chartMat = mat;
            // 获取分类间距
            float categorySpace = totalDrawAreaWidth / (row * 2);

            // 一盒宽度，两盒间的间隔，
            float oneBoxWidth, categoryPadding;
            // categorySpace above is half a category slot, so category i is centred at
            // categorySpace * (2i + 1). Bar width example: oneBoxWidth 30 with 3 series and
            // padding 3 gives bars (30 - 2 * 3) / 3 = 8 wide.
            ChartUtility.CategoryWidth(totalDrawAreaWidth, row, mergeColumn, out oneBoxWidth, out categoryPadding);

            // 合并后列宽
            float mergeColumnWidth = mergeColumn == 0 ? 0f : (oneBoxWidth - (mergeColumn - 1) * categoryPadding) / mergeColumn;

            // realChildCount is the running cell index. It picks which existing model and label to
            // reuse and, after the loops, how many children each node keeps.
            int realChildCount = 0;
            for (int i = 0; i < row; i++) {
                for (int j = 0; j < column; j++)
                {

                    GameObject model = null;
                    if (realChildCount < histogramModel.childCount)
                    {
                        model = histogramModel.GetChild(realChildCount).gameObject;
                    }

                    float height = 0f;
                    // A zero span leaves every bar flat instead of dividing by zero. E.g. span 60
                    // and draw height 300 turn value 20 into height 100.
                    if (!Mathf.Approximately(boundaryRangeValue, 0))
                    {
                        height = tableValue[i, j] * (totalDrawAreaHeight / boundaryRangeValue);
                    }

                    
                    
                    
                    // Heights are capped at the draw height in either direction.
                    if (height > totalDrawAreaHeight)
                    {
                        height = totalDrawAreaHeight;
                    }
                    else if (height < -totalDrawAreaHeight)
                    {
                        height = -totalDrawAreaHeight;
                    }

                    if (barGraphType == HistogramType.ClusterGraphCube)
                    {
                        // GenerateCube builds the mesh from the absolute height; the sign only
                        // matters for the y offset set below.
                        model = GenerateCube.GetModel(model, mergeColumnWidth, height, chartInfo.DrawAreaDepth, mat[j], ChartColliderType.BoxCollider);
                        AttachCollider(model, mergeColumnWidth, height, chartInfo.DrawAreaDepth);
                    }
                    else if (barGraphType == HistogramType.ClusterGraphCylinder)
                    {
                        float barWidth;
                        // The cylinder radius is half of the smaller of bar width and draw depth,
                        // so the cylinder fits both ways; the collider gets the full diameter on x
                        // and z.
                        if (mergeColumnWidth > chartInfo.DrawAreaDepth)
                        {
                            barWidth = chartInfo.DrawAreaDepth * 0.5f;
                        }
                        else
                        {
                            barWidth = mergeColumnWidth * 0.5f;
                        }
                        model = GenerateCylinder.GetModel(model, barWidth, height, mat[j]);
                        AttachCollider(model, barWidth * 2, height, barWidth * 2);
                    }
                    else
                    {
                        // An unknown type logs and returns at once, so models already built in
                        // this pass stay, and the trimming and centring after the loops do not
                        // run.
                        Debug.LogError("Create Histogram Chart: Can't crate histogram by type. type = " + barGraphType);
                        return chartObj;
                    }

                    // A newly created model has no parent and is attached to HistogramModel here;
                    // a reused child already sits under it.
                    if (model.transform.parent == null)
                    {
                        model.transform.SetParent(histogramModel, false);
                    }

                    // 对齐坐标系
                    model.transform.localPosition =
                                    new Vector3((chartInfo.width - totalDrawAreaWidth) * 0.5f, (chartInfo.height - totalDrawAreaHeight) * 0.5f, 0);

                    // 柱状条x + 类目间隔 + 合并后列宽
                    model.transform.localPosition += new Vector3(categorySpace * ((i + 1) * 2 - 1) - oneBoxWidth * 0.5f + mergeColumnWidth * 0.5f + mergeColumnWidth * j + j * categoryPadding, height * 0.5f, 0f);

                    // Up to here the bar centre is the draw area's corner offset plus, on x, the
                    // category centre minus half the box plus j bar widths and gaps, and on y half
                    // the signed height. The shift below lifts the bar to the zero line.
                    if (!Mathf.Approximately(boundaryRangeValue, 0))
                    {
                        // With a positive top, the zero line sits |min| / span of the draw height
                        // above the bottom; e.g. bounds -20..40 and height 300 give 100. When the
                        // top is not positive, all bars hang down from the top edge.
                        if (chartInfo.chartVerticalAxisData.BoundaryMaxValue > 0)
                        {
                            model.transform.localPosition += new Vector3(0f, Mathf.Abs(chartInfo.chartVerticalAxisData.BoundaryMinValue) / boundaryRangeValue * totalDrawAreaHeight, 0);
                        } else
                        {
                            model.transform.localPosition += new Vector3(0f, totalDrawAreaHeight, 0);
                        }
                    }


                    // 附加组件
                    DataColumn dataColumn = model.GetComponent<DataColumn>();
                    if (dataColumn == null)
                    {
                        dataColumn = model.AddComponent<DataColumn>();
                    }
                    dataColumn.chartInfo = chartInfo;
                    dataColumn.rowIndex = i;
                    dataColumn.columnIndex = j;
                    dataColumn.value = tableValue[i, j];
                    dataColumn.valueLength = boundaryRangeValue;
                    dataColumn.width = mergeColumnWidth;
                    dataColumn.height = height;
                    dataColumn.depth = chartInfo.DrawAreaDepth;
                    // Reused models keep their old listeners, so those are removed before the
                    // handler is added; otherwise each rebuild would add another call per click.
                    dataColumn.onMouseDown.RemoveAllListeners();
                    dataColumn.onMouseDown.AddListener(OnMouseDownDataColumn);

                    // 文字
                    GameObject textTip = ChartUtility.CreateTextTip(drawAreaTextNode, ChartUtility.DecimalApproximation(tableValue[i, j]), realChildCount,Justify.Center);
                    // The label is set at the bar's far end, baseline plus height, and lifted by
                    // half its own rendered height.
                    textTip.transform.localPosition = model.transform.localPosition + new Vector3(0f, height * 0.5f + textTip.GetComponent<TextObjectInfo>().realHeight * 0.5f, 0f);

                    ++realChildCount;
                }
            }

            // Both nodes are handed the final count, which matches the index-based reuse above.
            ChartUtility.DestroyChildFrom(realChildCount, histogramModel);
            ChartUtility.DestroyChildFrom(realChildCount, drawAreaTextNode);

            ChartUtility.ToCenter(chartInfo, histogramModel);
            ChartUtility.ToCenter(chartInfo, drawAreaTextNode);

            return chartObj;
        }
    }
}
