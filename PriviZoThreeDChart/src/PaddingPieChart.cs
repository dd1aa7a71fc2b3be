/*
 * Builds a 3D pie or ring chart whose sectors are separated by a fixed padding angle taken from
 * ChartConfig. GetChart reads only the first column of the table and turns each row's absolute
 * value into a share of 360 degrees. It reuses existing sector objects under SectorNode in order
 * and draws each one with GenerateSector. It also adds a percentage label for each sector and
 * wires the sector's mouse-down event to the base class handler, which places the drag handles.
 * SetControlPosition overrides the base version so the second handle sits on the drawn edge, which
 * is the full angle minus the padding.
 */
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 間隔的三維餅圖
    /// </summary>
    public class PaddingPieChart : PieChartBase
    {
        /// <summary>
        /// 產生擴展餅圖
        /// </summary>
        /// <param name="chartObj"></param>
        /// <param name="chartInfo"></param>
        /// <param name="pieChartType"></param>
        /// <returns></returns>
        public override GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, PieChartType pieChartType)
        {
            // Both the sector parent and the label parent are found by name under DrawArea, so
            // every call draws into the same nodes.
            Transform drawArea = ChartUtility.GetNode("DrawArea", chartObj.transform);
            //Get Value
            float[,] tableValues = chartInfo.table.GetTableValues();

            Transform pieSectorNode = ChartUtility.GetNode("SectorNode", drawArea);
            Transform textNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);

            // All labels are destroyed up front because a new label is created for every sector
            // below, whereas sector objects are reused.
            ChartUtility.DestroyChildFrom(0, textNode);

            //Get Value from Table
            int rowLength = tableValues.GetLength(0);
            int columnLength = tableValues.GetLength(1);

            //Calc Total
            float[] valueLengths = ChartTableValueRange.CalcColumnValuesIgnoreSign(tableValues);
            // The first entry is the total that every sector value is divided by; when no entry
            // comes back the total is 0, and every angle then becomes 0.
            float valueLength = valueLengths.Length == 0 ? 0 : valueLengths[0];

            //Init DrawArea
            float drawAreaWidth = chartInfo.DrawAreaWidth < chartInfo.DrawAreaHeight ? chartInfo.DrawAreaWidth : chartInfo.DrawAreaHeight;
            // The radii are shrunk to fit the shorter side of the draw area, and the new values
            // are written back to chartInfo so they persist. For example, with an area of 300 by
            // 200 and an outer radius of 120: 240 exceeds 200, so scale = 200/240 ≈ 0.833, the
            // outer radius becomes 96 and the inner radius is multiplied by 0.833.
            if (chartInfo.outerCircleRadius * 2 > drawAreaWidth)
            {
                float scale = drawAreaWidth / (chartInfo.outerCircleRadius * 2);
                chartInfo.outerCircleRadius = drawAreaWidth * 0.48f;
                chartInfo.innerCircleRadius *= scale;
            }

            // Init Material
            Material[] materials = ChartUtility.GetCategoryDataColumnMaterial(chartInfo.chartId, chartInfo.chartType, chartInfo.materials, rowLength);
            // There is one material per row, indexed by materials[row] in the loop below.
            chartInfo.chartMat = materials;

            float outerCircleRadius = chartInfo.DrawAreaOuterCircleRadius;
            float innerCircleRadius = chartInfo.DrawAreaInnerCircleRadius;

            // This padding, in degrees, is cut from each sector's drawn angle and is also used by
            // SetControlPosition.
            float paddingAngle = SingletonBase<ChartConfig>.Instance.pieChartPaddingAngle;

            // Remove Remained Sector
            int i = 0;

            // Draw Sector
            bool singleValue = rowLength <= 1;
            // With more than one row, the start is shifted by half a padding so each gap is split
            // evenly around the boundary between sectors. For example, a start of 90 with a
            // padding of 4 draws the first sector from 92. A single row gets no padding, so it can
            // close the full circle.
            float offsetAngle = chartInfo.pieSectorStartAngle + (singleValue ? 0 : paddingAngle * 0.5f);
            for (int row = 0; row < rowLength; row++)
            {
                // The `column < 1` bound limits drawing to the first column, whatever the table
                // width is.
                for (int column = 0; column < columnLength && column < 1; column++)
                {
                    GameObject cube = null;
                    // Reduce Destroy and Instantiate
                    if (i < pieSectorNode.childCount)
                    {
                        // The existing child at position i is reused when there is one; otherwise
                        // GetModel receives null.
                        cube = pieSectorNode.GetChild(i).gameObject;
                    }

                    float value = Mathf.Abs(tableValues[row, column]);
                    if (value < 0)
                    {
                        Debug.LogWarning("Pie Chart: Have data column value less than zero." + value);
                        value = 0;
                    }
                    // For example, a total of 40 and a value of 30 give 30/40*360 = 270 degrees. A
                    // total near 0 gives an angle of 0 rather than a division by zero.
                    float angle = Mathf.Approximately(valueLength, 0) ? 0 : value / valueLength * 360;

                    // The unpadded angle is kept for the layout, the label and DataColumn, so the
                    // angles still add up to 360. Only the mesh is narrower: with 270 degrees and
                    // a padding of 4, the drawn sector covers 266.
                    float sectorAngle = singleValue ? angle : angle - paddingAngle;
                    cube = GenerateSector.GetModel(cube, outerCircleRadius, innerCircleRadius, chartInfo.DrawAreaDepth, sectorAngle, materials[row]);

                    Transform dataColumnTran = cube.transform;

                    // InActive Sector If Angle is Zero
                    if (sectorAngle <= 0)
                    {
                        // When a share is smaller than the padding, the drawn angle is 0 or below
                        // and the sector is hidden. It is still counted by i and still advances
                        // offsetAngle.
                        AppUtility.SetActive(cube, false);
                    }
                    else
                    {
                        AppUtility.SetActive(cube, true);
                    }

                    // Only a sector with no parent is attached to the sector node; a reused sector
                    // keeps the parent it already has.
                    if (dataColumnTran.parent == null)
                    {
                        dataColumnTran.SetParent(pieSectorNode, false);
                    }

                    dataColumnTran.localPosition = Vector3.zero;

                    //Add Padding Offset
                    ChartUtility.OffsetPadding(chartInfo, dataColumnTran);
                    // The Z rotation is the negated offset, so each later sector is turned further
                    // in the negative Z direction from the start angle.
                    dataColumnTran.localRotation = Quaternion.Euler(0, 0, -offsetAngle);

                    // These fields are what OnMouseDownDataColumn and PieChartControl.CopyFrom
                    // read back when the sector is clicked.
                    var dataColumn = ChartUtility.GetComponent<DataColumn>(cube);
                    dataColumn.chartInfo = chartInfo;
                    dataColumn.rowIndex = row;
                    dataColumn.columnIndex = column;
                    dataColumn.value = value;
                    dataColumn.valueLength = valueLength;
                    dataColumn.angle = angle;
                    dataColumn.depth = chartInfo.DrawAreaDepth;
                    dataColumn.outerCircleRadius = outerCircleRadius;
                    dataColumn.innerCircleRadius = innerCircleRadius;
                    // Listeners are cleared before one is added, so a sector reused across redraws
                    // does not collect duplicate handlers.
                    dataColumn.onMouseDown.RemoveAllListeners();
                    dataColumn.onMouseDown.AddListener(OnMouseDownDataColumn);

                    //Set Text
                    var textInfo = ChartUtility.GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, (angle / 360).ToString("p"), Justify.Centering);
                    // The label text is the share formatted with "p"; for example 270/360 = 0.75
                    // shows as 75 percent in the current culture's format.
                    var text = FlyingText.GetObject(null, null, textInfo, false);
                    text.transform.SetParent(textNode, false);
                    // This is the world direction along the bisector of the sector's full angle,
                    // scaled by lossyScale.x so that radius units turn into world units.
                    var pos = Quaternion.AngleAxis(angle * 0.5f, dataColumnTran.TransformDirection(Vector3.back)) * dataColumnTran.TransformDirection(Vector3.up) * dataColumnTran.lossyScale.x;
                    // The label sits 0.618 of the way from the inner radius to the outer one; with
                    // radii of 20 and 100 that is 20 + 80*0.618 ≈ 69.4.
                    var posR = (outerCircleRadius - innerCircleRadius) * 0.618f + innerCircleRadius;
                    text.transform.position = pos * posR + dataColumnTran.position;
                    //Move Up to avoid collider.
                    text.transform.localPosition += new Vector3(0, 0, -(chartInfo.DrawAreaDepth + 0.5f) * 0.5f);
                    // The offset grows by the unpadded angle, so the next sector starts after this
                    // sector plus its trailing gap.
                    offsetAngle += angle;

                    i++;
                }
            }

            // Remove Remained Sector
            ChartUtility.DestroyChildFrom(i, pieSectorNode);

            // The same object that was passed in is returned, now updated in place.
            return chartObj;
        }

        /// <summary>
        /// 設置數據條控制器位置
        /// </summary>
        /// <param name="dataColumnTran"></param>
        /// <param name="chartInfo"></param>
        /// <param name="rowIndex"></param>
        /// <param name="angle"></param>
        /// <param name="outerCircleRadius"></param>
        /// <param name="innerCircleRadius"></param>
        /// <param name="depth"></param>
        /// <param name="isReverse"></param>
        protected override void SetControlPosition(Transform dataColumnTran, ChartInfo chartInfo, int rowIndex, float angle, float outerCircleRadius, float innerCircleRadius, float depth, bool isReverse)
        {
            // The angle is clamped to 0..360 before the handle directions are built.
            if (angle < 0)
            {
                angle = 0;
            }
            else if (angle > 360)
            {
                angle = 360;
            }
            Vector3 worldNormalDir = dataColumnTran.TransformDirection(Vector3.up) * dataColumnTran.lossyScale.y;
            // The second handle is turned by the angle minus the padding, so it sits on the drawn
            // edge rather than the layout edge. For example, an angle of 90 with a padding of 4
            // places it at 86.
            Vector3 worldNormalDir2 = Quaternion.AngleAxis(angle - SingletonBase<ChartConfig>.Instance.pieChartPaddingAngle, dataColumnTran.TransformDirection(Vector3.back)) * dataColumnTran.TransformDirection(Vector3.up) * dataColumnTran.lossyScale.x;
            //Setter Control1
            float controlRadius = (outerCircleRadius - innerCircleRadius) * 0.5f + innerCircleRadius;
            // isReverse swaps which of the two shared control objects goes to the start edge and
            // which goes to the end edge.
            GameObject control = isReverse ? SingletonBase<ChartConfig>.Instance.ControlObject2 : SingletonBase<ChartConfig>.Instance.ControlObject;
            // The handles are parented to the sector's grandparent without keeping their world
            // pose; their world position is then set explicitly.
            control.transform.SetParent(dataColumnTran.transform.parent.parent, false);
            control.transform.localScale = Vector3.one * 100;
            control.transform.position = worldNormalDir * controlRadius + dataColumnTran.position;
            // The handle is pushed by half the depth along local negative Z, which moves it off
            // the sector's middle plane.
            control.transform.localPosition += new Vector3(0, 0, -depth * 0.5f);
            control.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90) + dataColumnTran.localRotation.eulerAngles);
            //Setter Control2
            GameObject control2 = isReverse ? SingletonBase<ChartConfig>.Instance.ControlObject : SingletonBase<ChartConfig>.Instance.ControlObject2;
            control2.transform.SetParent(dataColumnTran.transform.parent.parent, false);
            control2.transform.localScale = Vector3.one * 100;
            control2.transform.position = worldNormalDir2 * controlRadius + dataColumnTran.position;
            control2.transform.localPosition += new Vector3(0, 0, -depth * 0.5f);
            // The rotation matches the second edge: the sector's own rotation plus a Z turn of
            // -(angle - padding) - 90.
            control2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -(angle - SingletonBase<ChartConfig>.Instance.pieChartPaddingAngle) - 90) + dataColumnTran.localRotation.eulerAngles);
        }
    }
}
