/*
 * Holds the shared interaction logic for 3D pie charts. Clicking a sector shows two drag handles
 * on its edges. Dragging a handle changes that sector's value and takes the difference from, or
 * gives it to, the neighboring rows on that handle's side; the table is then rewritten, the whole
 * chart is rebuilt through GetChart and the handles are moved to the new edges. The two handles
 * are singleton objects on ChartConfig shared by every chart. OnMouseDownDataColumn wires them up,
 * and OnMouseDragEndControl runs it again on the same sector once a drag ends.
 */
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 三維餅圖抽象類
    /// </summary>
    public abstract class PieChartBase : ChartBase
    {
        /// <summary>
        /// 產生圖型
        /// </summary>
        /// <param name="chartObj"></param>
        /// <param name="chartInfo"></param>
        /// <param name="pieChartType"></param>
        /// <returns></returns>
        public abstract GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, PieChartType pieChartType);

        /// <summary>
        /// 當滑鼠按下扇型數據條事
        /// </summary>
        /// <param name="dataColumn"></param>
        protected virtual void OnMouseDownDataColumn(DataColumn dataColumn)
        {
            if (dataColumn == null)
            {
                Debug.LogError("Pie chart data column is null.");
                return;
            }

            // Handles are offered only when the table has more than two rows; with fewer rows any
            // visible handles are hidden.
            if (dataColumn.chartInfo.table.rowCount > 2)
            {
                SetControlPosition(dataColumn.transform, dataColumn.chartInfo, dataColumn.rowIndex, dataColumn.angle, dataColumn.outerCircleRadius, dataColumn.innerCircleRadius, dataColumn.depth, false);
                var control = ChartUtility.GetComponent<PieChartControl>(SingletonBase<ChartConfig>.Instance.ControlObject);
                control.CopyFrom(dataColumn);
                // ControlObject takes the non-increasing direction and ControlObject2 the
                // increasing one; with isReverse false these are the start edge and the end edge
                // placed by SetControlPosition.
                control.isClockwiseIncreasing = false;
                control.onMouseDrag.RemoveAllListeners();
                control.onMouseDrag.AddListener(OnMouseDragControl);
                control.onMouseDragEnd.RemoveAllListeners();
                control.onMouseDragEnd.AddListener(OnMouseDragEndControl);
                AppUtility.SetActive(SingletonBase<ChartConfig>.Instance.ControlObject, true);

                var control2 = ChartUtility.GetComponent<PieChartControl>(SingletonBase<ChartConfig>.Instance.ControlObject2);
                control2.CopyFrom(dataColumn);
                control2.isClockwiseIncreasing = true;
                control2.onMouseDrag.RemoveAllListeners();
                control2.onMouseDrag.AddListener(OnMouseDragControl);
                control2.onMouseDragEnd.RemoveAllListeners();
                control2.onMouseDragEnd.AddListener(OnMouseDragEndControl);
                AppUtility.SetActive(SingletonBase<ChartConfig>.Instance.ControlObject2, true);

                RecordDragStart(dataColumn);
            }
            else
            {
                SingletonBase<ChartConfig>.Instance.HideControl();
            }
        }

        /// <summary>
        /// 當拖拽控制器時
        /// </summary>
        /// <param name="info"></param>
        protected virtual void OnMouseDragControl(PieChartControlInfo info)
        {
            float[,] tableValues = info.chartInfo.table.GetTableValues();

            //Get Value from Table
            int rowLength = tableValues.GetLength(0);
            int columnLength = tableValues.GetLength(1);

            // A near-zero change is treated as exactly 0, which also skips the start-angle
            // adjustment further down.
            float delta = Mathf.Approximately(info.newValue - info.oldValue, 0) ? 0 : info.newValue - info.oldValue;
            // Verify Valid Value
            float valueDelta = delta;
            bool isPlusRowZero = false;
            bool isPlusRowMax = false;
            // The increasing handle draws from the rows after the dragged one, and the other
            // handle draws from the rows before it.
            if (info.isClockwiseIncreasing)
            {
                int startIndex = info.rowIndex + 1;
                // The last row wraps around to row 0. isPlusRowZero records that the sector is
                // growing across the chart's start, so the start angle must move.
                if (startIndex == rowLength)
                {
                    startIndex = 0;
                    isPlusRowZero = true;
                }
                else if (info.newValue > info.oldValue)
                {
                    // When the sector grows and every row after it is already zero, the search
                    // also wraps to row 0.
                    bool isAllZero = true;
                    for (int i = startIndex; i < rowLength; i++)
                    {
                        if (!Mathf.Approximately(tableValues[i, 0], 0))
                        {
                            isAllZero = false;
                        }
                    }
                    if (isAllZero)
                    {
                        startIndex = 0;
                        isPlusRowZero = true;
                    }
                }

                // Rows are visited in order until one of them can absorb the remaining change.
                for (int i = startIndex; i < rowLength; i++)
                {
                    bool isBreak;
                    CalcSectorValue(info, tableValues, columnLength, ref delta, i, out isBreak);
                    if (isBreak) { break; }
                }
            }
            else
            {
                int startIndex = info.rowIndex - 1;
                if (startIndex == -1)
                {
                    // This mirrors the increasing case: the first row wraps to the last row, and
                    // isPlusRowMax records that the start angle must move the other way.
                    startIndex = rowLength - 1;
                    isPlusRowMax = true;
                }
                else if (info.newValue > info.oldValue)
                {
                    bool isAllZero = true;
                    for (int i = startIndex; i >= 0; i--)
                    {
                        if (!Mathf.Approximately(tableValues[i, 0], 0))
                        {
                            isAllZero = false;
                        }
                    }
                    if (isAllZero)
                    {
                        startIndex = rowLength - 1;
                        isPlusRowMax = true;
                    }
                }

                for (int i = startIndex; i >= 0; i--)
                {
                    bool isBreak;
                    CalcSectorValue(info, tableValues, columnLength, ref delta, i, out isBreak);
                    if (isBreak) { break; }
                }
            }

            // 修改並重置角度，因為起始角度是動態的
            if (!Mathf.Approximately(valueDelta, 0))
            {
                if (isPlusRowZero)
                {
                    // The start angle moves by the fraction of the change that was actually taken.
                    // For example, a valueDelta of 10 with 4 left over moves it by 6/10 of
                    // (newAngle - oldAngle).
                    info.chartInfo.pieSectorStartAngle += (valueDelta - delta) / valueDelta * (info.newAngle - info.oldAngle);
                }
                if (isPlusRowMax)
                {
                    info.chartInfo.pieSectorStartAngle -= (valueDelta - delta) / valueDelta * (info.newAngle - info.oldAngle);
                }
            }

            // Set New Value By Delta
            info.chartInfo.table.SetData(info.rowIndex + 1, info.columnIndex + 1, ChartUtility.FloatToString(info.oldValue + valueDelta - delta));

            // The chart root is found by the name "PieChart", and the virtual GetChart rebuilds it
            // with the subclass that childChartIndex maps to.
            var pieChart = ChartUtility.FindParent(info.dataColumnTran, "PieChart");
            GetChart(pieChart.gameObject, info.chartInfo, (PieChartType)info.chartInfo.childChartIndex);
            ChartUtility.ClearTempMaterial();
            var dataColumn = info.dataColumnTran.GetComponent<DataColumn>();

            //Set Control Copy Attr From DataColumn
            SingletonBase<ChartConfig>.Instance.ControlObject.GetComponent<PieChartControl>().CopyFrom(dataColumn);
            SingletonBase<ChartConfig>.Instance.ControlObject2.GetComponent<PieChartControl>().CopyFrom(dataColumn);

            //Set Pos
            SetControlPosition(info.dataColumnTran, info.chartInfo, info.rowIndex, dataColumn.angle, info.outerCircleRadius, info.innerCircleRadius, info.depth, info.isReverse);
        }

        /// <summary>
        /// 計算扇行數據
        /// </summary>
        /// <param name="info"></param>
        /// <param name="tableValues"></param>
        /// <param name="columnLength"></param>
        /// <param name="valueDelta"></param>
        /// <param name="i"></param>
        /// <param name="isBreak"></param>
        protected void CalcSectorValue(PieChartControlInfo info, float[,] tableValues, int columnLength, ref float valueDelta, int i, out bool isBreak)
        {
            // Only column 0 is changed, and isBreak is raised once this row has absorbed the whole
            // remaining delta.
            isBreak = false;
            for (int j = 0; j < columnLength && j < 1; j++)
            {
                float value = tableValues[i, j];
                float curValue = Mathf.Abs(value) - valueDelta;

                // When the row is larger than what is left, the row shrinks and nothing is left.
                // For example, a delta of 10 and a value of 25 give 15, and a negative delta of
                // -10 makes it 35.
                if (!Mathf.Approximately(curValue, 0) && curValue > 0)
                {
                    if (value >= 0)
                    {
                        float resultValue = value - valueDelta;
                        // SetData is given 1-based row and column indexes, hence the +1 on both.
                        info.chartInfo.table.SetData(i + 1, j + 1, ChartUtility.FloatToString(resultValue));
                    }
                    else
                    {
                        info.chartInfo.table.SetData(i + 1, j + 1, ChartUtility.FloatToString(value + valueDelta));
                    }

                    valueDelta = 0;
                    isBreak = true;
                    break;
                }
                else
                {
                    // When the row is too small, it is set to zero and the rest is carried on. For
                    // example, a delta of 10 and a value of 6 leave 4 for the next row.
                    info.chartInfo.table.SetData(i + 1, j + 1, "0");
                    valueDelta = valueDelta - value;
                }
            }
        }

        /// <summary>
        /// 設定數據條控制器
        /// </summary>
        /// <param name="dataColumnTran"></param>
        /// <param name="chartInfo"></param>
        /// <param name="rowIndex"></param>
        /// <param name="angle"></param>
        /// <param name="outerCircleRadius"></param>
        /// <param name="innerCircleRadius"></param>
        /// <param name="depth"></param>
        /// <param name="isReverse"></param>
        protected virtual void SetControlPosition(Transform dataColumnTran, ChartInfo chartInfo, int rowIndex, float angle, float outerCircleRadius, float innerCircleRadius, float depth, bool isReverse)
        {
            if (angle < 0)
            {
                angle = 0;
            }
            else if (angle > 360)
            {
                angle = 360;
            }
            // The first handle points along the sector's local up axis, its start edge, and is
            // scaled by lossyScale.y into world units.
            Vector3 worldNormalDir = dataColumnTran.TransformDirection(Vector3.up) * dataColumnTran.lossyScale.y;
            // The second handle is that direction turned by the full angle around the sector's
            // local back axis, which puts it on the far edge.
            Vector3 worldNormalDir2 = Quaternion.AngleAxis(angle, dataColumnTran.TransformDirection(Vector3.back)) * dataColumnTran.TransformDirection(Vector3.up) * dataColumnTran.lossyScale.x;
            //Setter Control1
            float controlRadius = (outerCircleRadius - innerCircleRadius) * 0.5f + innerCircleRadius;
            GameObject control = isReverse ? SingletonBase<ChartConfig>.Instance.ControlObject2 : SingletonBase<ChartConfig>.Instance.ControlObject;
            // The handles are parented to the sector's grandparent without keeping their world
            // pose, then their world position is set from the sector position.
            control.transform.SetParent(dataColumnTran.transform.parent.parent, false);
            control.transform.localScale = Vector3.one * 100;
            control.transform.position = worldNormalDir * controlRadius + dataColumnTran.position;
            control.transform.localPosition += new Vector3(0, 0, -depth * 0.5f);
            control.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90) + dataColumnTran.localRotation.eulerAngles);
            //Setter Control2
            GameObject control2 = isReverse ? SingletonBase<ChartConfig>.Instance.ControlObject : SingletonBase<ChartConfig>.Instance.ControlObject2;
            control2.transform.SetParent(dataColumnTran.transform.parent.parent, false);
            control2.transform.localScale = Vector3.one * 100;
            control2.transform.position = worldNormalDir2 * controlRadius + dataColumnTran.position;
            control2.transform.localPosition += new Vector3(0, 0, -depth * 0.5f);
            // The second handle's Z rotation is -angle - 90 added to the sector's rotation,
            // matching the edge it sits on.
            control2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -angle - 90) + dataColumnTran.localRotation.eulerAngles);
        }

        /// <summary>
        /// 結束拖拽控制器
        /// </summary>
        /// <param name="info"></param>
        protected virtual void OnMouseDragEndControl(PieChartControlInfo info)
        {
            var dataColumn = info.dataColumnTran.GetComponent<DataColumn>();
            // The end of the drag is recorded first; then the mouse-down setup runs again, so the
            // handles are rebound to the updated sector and recorded as a new start.
            RecordDragEnd(dataColumn);
            OnMouseDownDataColumn(dataColumn);
        }
    }
}
