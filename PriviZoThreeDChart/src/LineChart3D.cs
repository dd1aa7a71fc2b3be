/*
 * Builds and refreshes a 3D line chart from a chart's value table, and lets the user drag data
 * points to edit values. GetChart lays out two lines per table column under the DrawArea node,
 * reusing existing children by position and passing the used counts to
 * ChartUtility.DestroyChildFrom; a table with one data row is drawn as one sphere per column
 * instead. Each segment collider or sphere carries a DataColumn whose mouse-down selects it and
 * places the shared ChartControl handles from ChartConfig. Dragging a handle writes the value back
 * into the table and rebuilds the whole chart, and releasing it rebuilds through
 * ChartUtility.CreateChart and reselects the same point.
 */
namespace PriviZo.ThreeDChart
{
    using FlyingText3D;
    using UnityEngine;

    /// <summary>
    /// LineChart3D.cs
    /// </summary>
    public class LineChart3D : LineChartBase
    {
        /// <summary>
        /// 根据chartInfo生成一个图表的GameObject
        /// </summary>
        /// <param name="chartObj"></param>
        /// <param name="chartInfo"></param>
        /// <param name="lineChartType"></param>
        /// <returns></returns>
        public override GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, LineChartType lineChartType)
        {
            // All four containers are looked up under DrawArea, and their children are reused by
            // position on each rebuild, which is how repeated calls during a drag keep working on
            // the same objects.
            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);
            Transform lineNode = ChartUtility.GetNode("LineNode", drawArea);
            Transform lineControlNode = ChartUtility.GetNode("LineControlNode", drawArea);
            Transform textNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);
            Transform lineSingle = ChartUtility.GetNode("LineSingleNode", drawArea);

            var table = chartInfo.table;
            var values = table.GetTableValues();
            int rowCount = values.GetLength(0);
            int columnCount = values.GetLength(1);
            float width = chartInfo.DrawAreaWidth;
            float height = chartInfo.DrawAreaHeight;
            // BoundaryRangeValue is the axis span and is the divisor in every height below;
            // BoundaryMinValue is subtracted first, so a value at the axis minimum sits at the
            // bottom of the draw area.
            float maxValue = chartInfo.chartVerticalAxisData.BoundaryRangeValue;
            float lineHeight = SingletonBase<ChartConfig>.Instance.lineChartWidth;
            //生成/获取所有材质
            Material[] categoryUnitMaterials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType,
                                                                                          chartInfo.materials, columnCount);
            // An inverted-colour copy of every category material is made for the inner line drawn
            // inside each series, while the originals stay on the outer line and the spheres. The
            // loop reads chartInfo.materials with the same index, so that list needs at least as
            // many entries as the materials returned for columnCount.
            var tempCategoryUnitMaterials = new Material[categoryUnitMaterials.Length];
            for (int i = 0; i < tempCategoryUnitMaterials.Length; i++)
            {
                var mat = chartInfo.materials[i];
                var src = categoryUnitMaterials[i];

                var material = Material.Instantiate(src);
                // Pure materials get one inverted _Color and Gradient ones get both ends inverted;
                // properties the shader lacks are left as copied, and any other material type is
                // only copied.
                if (mat.materialType == ChartMaterialType.Pure)
                {
                    if (material.HasProperty("_Color"))
                    {
                        material.SetColor("_Color", InverseColor(mat.color1));
                    }
                }
                else if (mat.materialType == ChartMaterialType.Gradient)
                {
                    if (material.HasProperty("_ColorTop"))
                    {
                        material.SetColor("_ColorTop", InverseColor(mat.color1));
                    }

                    if (material.HasProperty("_ColorBottom"))
                    {
                        material.SetColor("_ColorBottom", InverseColor(mat.color2));
                    }
                }

                tempCategoryUnitMaterials[i] = material;
            }

            // The inverted copies are stored on chartInfo, replacing whatever array it held
            // before.
            chartInfo.chartMat = tempCategoryUnitMaterials;
            // Rows are spread over rowCount + 1 equal gaps so the first and last points stay clear
            // of the edges: width 10 with 4 rows gives gaps of 2 and points at x = 2, 4, 6, 8 past
            // the draw area's left edge.
            float columnWidth = width / (rowCount + 1);
            float depth = chartInfo.DrawAreaDepth - SingletonBase<ChartConfig>.Instance.gridLineRadius * 4;
            var index = 0;
            var realPositions = new Vector3[rowCount, columnCount];
            for (int x = 0; x < rowCount; x++)
            {
                for (int y = 0; y < columnCount; y++)
                {
                    float columnHeight = 0f;
                    // A zero axis range would divide by zero, so in that case every point falls to
                    // height 0.
                    if (!Mathf.Approximately(maxValue, 0))
                    {
                        // Example: minimum 10, range 100, draw height 5 and value 40 give (40 -
                        // 10) * 0.05 = 1.5.
                        columnHeight = (values[x, y] - chartInfo.chartVerticalAxisData.BoundaryMinValue) * (float)(height / maxValue);
                    }

                    //提前算坐标
                    realPositions[x, y] = new Vector3((chartInfo.width - width) * 0.5f, (chartInfo.height - height) * 0.5f, 0) + new Vector3(columnWidth * (x + 1), columnHeight, 0);

                    //创建文字提示!!
                    GameObject textTip = ChartUtility.CreateTextTip(textNode, ChartUtility.DecimalApproximation(values[x, y]), index,
                                                                    Justify.CENTER, false, 0f);
                    // The point is the centred draw area's lower-left corner plus the row gap and
                    // scaled height. Its label sits half its own height above that point and in
                    // front of the line, half the line depth plus half the 3D text depth toward
                    // negative z.
                    textTip.transform.localPosition = realPositions[x, y] + new Vector3(0, textTip.GetComponent<TextObjectInfo>().realHeight * 0.5f, -depth * 0.5f - Text3DSetting.Depth * 0.5f);
                    // index counts labels, one per table cell, and later tells how many label
                    // children this build used.
                    index++;
                }
            }

            //先隐藏所有.
            for (int i = 0, count = lineSingle.childCount; i < count; i++)
            {
                // Spheres from an earlier single-row build are hidden here; only those reused
                // below are switched back on, and this container is never trimmed.
                AppUtility.SetActive(lineSingle.GetChild(i), false);
            }

            int lineCount = 0;
            int nodeCount = 0;
            float grid3DDepth = depth * 0.3333333f;
            for (var y = 0; y < columnCount; y++)
            {
                Vector3[] points = new Vector3[rowCount];
                for (int x = 0; x < rowCount; x++)
                {
                    points[x] = realPositions[x, y];
                }

                // Each series gets two lines: an outer one at full depth with the category
                // material, then an inner one half a unit thicker at a third of the depth with the
                // inverted copy. lineCount advances by one per call, so it ends at 2 *
                // columnCount.
                lineCount = CrateLine(chartInfo, lineNode, points, lineHeight, depth, categoryUnitMaterials,
                                      lineCount, y);
                lineCount = CrateLine(chartInfo, lineNode, points, lineHeight + 0.5f, grid3DDepth, tempCategoryUnitMaterials,
                                      lineCount, y);

                //如果是只有一条数据
                if (rowCount == 1)
                {
                    // With a single row there is no segment, so each series is shown as a sphere
                    // at the first row slot; its height is computed the same way as in the layout
                    // pass.
                    float columnHeight = 0f;
                    if (!Mathf.Approximately(maxValue, 0))
                    {
                        columnHeight = (values[0, y] - chartInfo.chartVerticalAxisData.BoundaryMinValue) * (float)(height / maxValue);
                    }

                    var point = new Vector3((chartInfo.width - width) * 0.5f, (chartInfo.height - height) * 0.5f, 0)
                                + new Vector3(columnWidth, columnHeight, 0);

                    //生成数据节点
                    GameObject realLinePoint = null;
                    // Sphere y is reused from lineSingle when present; otherwise a new primitive
                    // sphere is created and parented below.
                    if (y < lineSingle.childCount)
                    {
                        realLinePoint = lineSingle.GetChild(y).gameObject;
                    }
                    else
                    {
                        realLinePoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    }

                    if (realLinePoint.transform.parent == null)
                    {
                        realLinePoint.transform.SetParent(lineSingle, false);
                    }

                    AppUtility.SetActive(realLinePoint, true);
                    // The sphere diameter is 3.5 line widths on every axis.
                    realLinePoint.transform.localScale = new Vector3(SingletonBase<ChartConfig>.Instance.lineChartWidth * 3.5f,
                                                                     SingletonBase<ChartConfig>.Instance.lineChartWidth * 3.5f,
                                                                     SingletonBase<ChartConfig>.Instance.lineChartWidth * 3.5f);
                    realLinePoint.transform.localPosition = point;

                    MeshRenderer mesh = realLinePoint.GetComponent<MeshRenderer>();
                    if (mesh != null)
                    {
                        // The sphere takes the category material of its own column.
                        mesh.material = categoryUnitMaterials[y];
                    }

                    DataColumn dataColumnScript = ChartUtility.GetComponent<DataColumn>(realLinePoint);
                    dataColumnScript.chartInfo = chartInfo;
                    dataColumnScript.rowIndex = 0;
                    dataColumnScript.columnIndex = y;
                    dataColumnScript.value = values[0, y];
                    dataColumnScript.valueLength = maxValue;
                    dataColumnScript.width = 0;
                    // Adding the minimum back gives value * height / range: with the numbers
                    // above, 1.5 + 10 * 0.05 = 2.
                    dataColumnScript.height = columnHeight + chartInfo.chartVerticalAxisData.BoundaryMinValue * (float)(height / maxValue);
                    dataColumnScript.depth = chartInfo.DrawAreaDepth;
                    // Listeners are cleared first because reused objects still hold the handler
                    // from earlier builds, and each rebuild would otherwise add another call.
                    dataColumnScript.onMouseDown.RemoveAllListeners();
                    dataColumnScript.onMouseDown.AddListener(OnMouseDownDataColumn);

                    // This runs only for the first series, so every label is shifted right by half
                    // a sphere width once.
                    for (int i = 0, count = y == 0 ? textNode.childCount : 0; i < count; i++)
                    {
                        Transform childText = textNode.GetChild(i);
                        childText.localPosition = childText.localPosition + new Vector3(SingletonBase<ChartConfig>.Instance.lineChartWidth * 3.5f * 0.5f, 0, 0);
                    }
                }
                else
                {
                    // Each series yields rowCount - 1 invisible box colliders, one per segment
                    // between neighbouring points; nodeCount runs across all series, so colliders
                    // are reused by their overall order.
                    for (var x = 0; x < rowCount - 1; x++)
                    {
                        Vector3 from = realPositions[x, y];
                        Vector3 to = realPositions[x + 1, y];

                        GameObject lineControl = null;
                        if (nodeCount < lineControlNode.childCount)
                        {
                            lineControl = lineControlNode.GetChild(nodeCount).gameObject;
                        }

                        if (lineControl == null)
                        {
                            lineControl = new GameObject("Node", typeof(BoxCollider));
                        }

                        // The box spans the segment length on its local Y, with the line width and
                        // the full depth on the other axes.
                        lineControl.GetComponent<BoxCollider>().size = new Vector3(lineHeight, Vector3.Distance(from, to), depth);
                        if (lineControl.transform.parent == null)
                        {
                            lineControl.transform.SetParent(lineControlNode, false);
                        }

                        // Vector3.Angle is unsigned, but x always grows from one row to the next,
                        // so turning clockwise about Z by that angle brings local Y onto the
                        // segment: a flat segment gives 90 degrees and a rising one less.
                        lineControl.transform.localRotation = Quaternion.Euler(0, 0, -Vector3.Angle(Vector3.up, to - from));
                        lineControl.transform.localPosition = (from + to) * 0.5f;

                        // The collider stands for its left endpoint, so its value, row and height
                        // all come from row x.
                        float sHeight = 0f;
                        if (!Mathf.Approximately(maxValue, 0))
                        {
                            sHeight = (values[x, y] - chartInfo.chartVerticalAxisData.BoundaryMinValue) * (float)(height / maxValue);
                        }

                        DataColumn dataColumnScript = ChartUtility.GetComponent<DataColumn>(lineControl);
                        dataColumnScript.chartInfo = chartInfo;
                        dataColumnScript.rowIndex = x;
                        dataColumnScript.columnIndex = y;
                        dataColumnScript.value = values[x, y];
                        dataColumnScript.valueLength = maxValue;
                        dataColumnScript.width = 0;
                        dataColumnScript.height = sHeight + chartInfo.chartVerticalAxisData.BoundaryMinValue * (float)(height / maxValue);
                        dataColumnScript.depth = chartInfo.DrawAreaDepth;
                        dataColumnScript.onMouseDown.RemoveAllListeners();
                        dataColumnScript.onMouseDown.AddListener(OnMouseDownDataColumn);

                        nodeCount++;
                    }
                }
            }

            // Each count is the number of children this pass used in that container, and those
            // counts are what DestroyChildFrom receives.
            ChartUtility.DestroyChildFrom(lineCount, lineNode);
            ChartUtility.DestroyChildFrom(nodeCount, lineControlNode);
            ChartUtility.DestroyChildFrom(index, textNode);

            ChartUtility.ToCenter(chartInfo, lineNode);
            ChartUtility.ToCenter(chartInfo, lineControlNode);
            ChartUtility.ToCenter(chartInfo, textNode);
            ChartUtility.ToCenter(chartInfo, lineSingle);
            return chartObj;
        }

        /// <summary>
        /// Selects a line point. For a single-row table, one shared handle is put on the sphere and
        /// the second handle is hidden; otherwise both handles go on the two ends of the clicked
        /// segment, and the second one is pointed at the segment's right-hand row. The drag start
        /// is recorded last.
        /// </summary>
        protected override void OnMouseDownDataColumn(DataColumn dataColumn)
        {
            bool isShowDashboard = true;
            if (IsSingleLine(dataColumn.chartInfo))
            {
                //只有一行数据的话,启用磁针控制器!
                var scale = dataColumn.transform.localScale;
                InitControl(SingletonBase<ChartConfig>.Instance.ControlObject, dataColumn, new Vector3(0, 0, 0), true);
                dataColumn.transform.TransformPoint(new Vector3(0,
                                                                ((SingletonBase<ChartConfig>.Instance.lineChartWidth * 2.5f) + ChartControlHeight(SingletonBase<ChartConfig>.Instance.ControlObject.transform)) * 0.5f / dataColumn.transform.localScale.y,
                                                                0));

                isShowDashboard = false;
            }
            else
            {
                float height = dataColumn.GetComponent<BoxCollider>().size.y;
                // The collider was turned so its local Y runs along the segment, so minus and plus
                // half its length reach its left and right endpoints; the left handle keeps the
                // segment's own row.
                InitControl(SingletonBase<ChartConfig>.Instance.ControlObject, dataColumn, new Vector3(0, -height * 0.5f, 0), true);
                InitControl(SingletonBase<ChartConfig>.Instance.ControlObject2, dataColumn, new Vector3(0, height * 0.5f, 0), false);
            }

            if (isShowDashboard)
            {
                // This runs after InitControl because its CopyFrom would overwrite the row set
                // here. The second handle edits row + 1, which always exists since segments stop
                // one row before the last; its height uses the raw value without subtracting
                // BoundaryMinValue.
                var ChartControl = ChartUtility.GetComponent<ChartControl>(SingletonBase<ChartConfig>.Instance.ControlObject2);
                var values = dataColumn.chartInfo.table.GetTableValues();
                ChartControl.rowIndex = dataColumn.rowIndex + 1;
                ChartControl.value = values[ChartControl.rowIndex, ChartControl.columnIndex];
                ChartControl.height = ChartControl.value * (dataColumn.chartInfo.DrawAreaHeight / dataColumn.chartInfo.chartVerticalAxisData.BoundaryRangeValue);
            }

            AppUtility.SetActive(SingletonBase<ChartConfig>.Instance.ControlObject2, isShowDashboard);
            RecordDragStart(dataColumn);
        }

        /// <summary>
        /// Moves a shared handle under the clicked object's grandparent, at 100x scale and with no
        /// rotation, onto the given point in the clicked object's local space, then lifts it along
        /// its own Y.
        /// </summary>
        private void InitControl(GameObject controlObj, DataColumn dataColumn, Vector3 localPosition, bool isLeft)
        {
            controlObj.transform.SetParent(dataColumn.transform.parent.parent, false);
            controlObj.transform.localScale = (Vector3.one * 100);
            controlObj.transform.localRotation = Quaternion.identity;
            controlObj.transform.position = dataColumn.transform.TransformPoint(localPosition);
            // The lift is in the handle's local units: a collider height of 0.02 and a line width
            // of 1 give (0.02 + 1 / 100) * 0.5 = 0.015, which the 100x scale turns into 1.5, that
            // is half the handle plus half the line.
            controlObj.transform.position = controlObj.transform.TransformPoint(new Vector3(0,
                                                                                            ((ChartControlHeight(controlObj.transform, false) +
                                                                                              (SingletonBase<ChartConfig>.Instance.lineChartWidth / controlObj.transform.localScale.y)) *
                                                                                             0.5f),
                                                                                            0));

            ChartControl cc = ChartUtility.GetComponent<ChartControl>(controlObj);
            // CopyFrom loads the point's indices and values into cc, so any later change to cc has
            // to come after it.
            cc.CopyFrom(dataColumn);
            cc.onMouseDrag.RemoveAllListeners();
            cc.onMouseDrag.AddListener(OnMouseDragControl);
            cc.onMouseDragEnd.RemoveAllListeners();
            cc.onMouseDragEnd.AddListener(OnMouseDragEndControl);
            cc.isLeftControl = isLeft;
            AppUtility.SetActive(controlObj, true);
        }

        /// <summary>
        /// Each drag step writes the dragged value into the table, one row and one column past the
        /// value indices, and then rebuilds the whole chart. Because GetChart reuses children by
        /// position, dataColumnTran still names the same point, now moved, so the handle is placed
        /// again from its new transform.
        /// </summary>
        protected override void OnMouseDragControl(ChartControlInfo info)
        {
            info.chartInfo.table.SetData(info.rowIndex + 1, info.columnIndex + 1, ChartUtility.FloatToString(info.dragValue));
            var dataColumnTransParent = ChartUtility.FindParent(info.dataColumnTran, "LineChart");
            GetChart(dataColumnTransParent.gameObject, info.chartInfo, LineChartType.LineChart3D);
            ChartUtility.ClearTempMaterial();
            if (IsSingleLine(info.chartInfo))
            {
                info.controlTran.position = info.dataColumnTran.TransformPoint(new Vector3(0,
                                                                                           (SingletonBase<ChartConfig>.Instance.lineChartWidth * 2.5f +
                                                                                            ChartControlHeight(info.controlTran)) * 0.5f / info.dataColumnTran.localScale.y,
                                                                                           0));
                return;
            }

            // Each handle follows the segment end it was created on, chosen by the isLeftControl
            // flag that InitControl set; the last step repeats InitControl's lift.
            float height = info.dataColumnTran.GetComponent<BoxCollider>().size.y;
            if (info.isLeftControl)
            {
                info.controlTran.position = info.dataColumnTran.TransformPoint(new Vector3(0, -height * 0.5f, 0));
            }
            else
            {
                info.controlTran.position = info.dataColumnTran.TransformPoint(new Vector3(0, height * 0.5f, 0));
            }

            info.controlTran.position = info.controlTran.TransformPoint(new Vector3(0, ((ChartControlHeight(info.controlTran, false) + (SingletonBase<ChartConfig>.Instance.lineChartWidth / info.controlTran.localScale.y)) * 0.5f), 0));
        }

        /// <summary>
        /// On release the value is written again and the chart is built through CreateChart from
        /// the GraphAndChart ancestor, or from null if there is none. Running the mouse-down
        /// handler again then places the handles on the rebuilt point and records a new drag start.
        /// </summary>
        protected override void OnMouseDragEndControl(ChartControlInfo info)
        {
            info.chartInfo.table.SetData(info.rowIndex + 1, info.columnIndex + 1, ChartUtility.FloatToString(info.dragValue));

            GraphAndChart chart = info.dataColumnTran.GetComponentInParentDeep<GraphAndChart>();
            GameObject chartObj = null;
            if (chart != null)
            {
                chartObj = chart.gameObject;
            }

            ChartUtility.CreateChart(chartObj, info.chartInfo);
            var _dataColumn = info.dataColumnTran.GetComponent<DataColumn>();
            RecordDragEnd(_dataColumn);
            OnMouseDownDataColumn(_dataColumn);
        }

        /// <summary>
        /// Fills slot index of lineParent with one series' line: an existing child at that slot is
        /// handed to GenerateLine.GetModel, otherwise null is passed. Material i is chosen by
        /// series, and the return value is the next free slot.
        /// </summary>
        private static int CrateLine(ChartInfo chartInfo, Transform lineParent, Vector3[] points, float lineHeight, float depth, Material[] categoryUnitMaterials,
                                     int index, int i)
        {
            GameObject realline = null;
            if (index < lineParent.childCount)
            {
                realline = lineParent.GetChild(index).gameObject;
            }

            realline = GenerateLine.GetModel(realline, points, lineHeight, depth, categoryUnitMaterials[i]);
            if (realline.transform.parent == null)
            {
                realline.transform.SetParent(lineParent, false);
            }

            realline.transform.localPosition = Vector3.zero;
            index++;
            return index;
        }

        private Color32 InverseColor(Color32 color)
        {
            // Each RGB channel becomes 255 minus itself and alpha is kept: (200, 50, 0, 255)
            // becomes (55, 205, 255, 255).
            color = new Color32((byte)(255 - color.r), (byte)(255 - color.g), (byte)(255 - color.b), color.a);
            return color;
        }

        private bool IsSingleLine(ChartInfo chartInfo)
        {
            // Checks the table's own row count rather than the GetTableValues array that GetChart
            // uses; a count of 2 selects the single-point handling.
            return chartInfo.table.rowCount == 2;
        }
    }
}
