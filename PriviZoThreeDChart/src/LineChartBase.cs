/*
 * Shared base for line charts: derived classes build the chart through GetChart, and the virtual
 * handlers give a default editing path where one shared control handle sits above a clicked data
 * point. Dragging the handle writes the value into the table, moves the point and the two cylinder
 * segments beside it in place, and refreshes its label. Releasing it rebuilds the chart through
 * ChartUtility.CreateChart and re-syncs the handle. ChartControlHeight and CreateTextTip are
 * helpers for derived classes.
 */
namespace PriviZo.ThreeDChart
{
    using FlyingText3D;
    using UnityEngine;

    /// <summary>
    /// LineChartBase.cs
    /// </summary>
    public abstract class LineChartBase : ChartBase
    {
        /// <summary>
        /// 根据chartInfo生成一个图表的GameObject
        /// </summary>
        /// <returns>The model.</returns>
        /// <param name="chartInfo">Chart info.</param>
        public abstract GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, LineChartType lineChartType);

        /// <summary>
        /// The handle goes under the point's grandparent at 100x scale and is lifted by half of 2.5
        /// line widths plus the handle's scaled height; dividing by the point's y scale cancels
        /// TransformPoint's scaling. With width 1, handle height 2 and point y scale 0.5: (2.5 + 2)
        /// * 0.5 / 0.5 = 4.5 local, that is 2.25 above the centre.
        /// </summary>
        protected virtual void OnMouseDownDataColumn(DataColumn dataColumn)
        {
            GameObject ControlObject = SingletonBase<ChartConfig>.Instance.ControlObject;
            ControlObject.transform.SetParent(dataColumn.transform.parent.parent, false);
            ControlObject.transform.localScale = (Vector3.one * 100);
            ControlObject.transform.localRotation = Quaternion.identity;
            ControlObject.transform.position = dataColumn.transform.TransformPoint(new Vector3(0, ((SingletonBase<ChartConfig>.Instance.lineChartWidth * 2.5f + ChartControlHeight(ControlObject.transform)) *
                           0.5f / dataColumn.transform.localScale.y), 0));

            ChartControl cc = ChartUtility.GetComponent<ChartControl>(ControlObject);
            cc.CopyFrom(dataColumn);
            // Listeners are cleared before adding because one handle object is shared by every
            // point.
            cc.onMouseDrag.RemoveAllListeners();
            cc.onMouseDrag.AddListener(OnMouseDragControl);
            cc.onMouseDragEnd.RemoveAllListeners();
            cc.onMouseDragEnd.AddListener(OnMouseDragEndControl);
            AppUtility.SetActive(cc, true);
            RecordDragStart(dataColumn);
        }

        protected virtual void OnMouseDragControl(ChartControlInfo info)
        {
            info.chartInfo.table.SetData(info.rowIndex + 1, info.columnIndex + 1, ChartUtility.FloatToString(info.dragValue));
            var values = info.chartInfo.table.GetTableValues();
            int rowCount = values.GetLength(0);
            int columnCount = values.GetLength(1);
            var oldPos = info.dataColumnTran.localPosition;
            // The point moves only vertically, by the height difference that the drag reports.
            var newPos = oldPos + new Vector3(0, (info.newHeight - info.oldHeight), 0);
            Transform drawArea;
            Transform textNode;
            if (info.rowIndex > 0)
            {
                // Segments are expected in LineNode in series order, rowCount - 1 per series, so
                // the segment left of row r is child column * (rowCount - 1) + r - 1. With 5 rows,
                // column 1 and row 2, the left segment is child 5 and the right one child 6.
                int index = info.columnIndex * (rowCount - 1) + info.rowIndex;
                var leftLine = info.dataColumnTran.parent.parent.Find("LineNode").GetChild(index - 1);
                // A segment's centre is the midpoint of its ends, so mirroring the old point
                // through it gives the far end that stays fixed.
                Vector3 leftPos = leftLine.localPosition * 2 - oldPos;
                // The cylinder is regenerated with half a line width as radius and the new length,
                // then turned clockwise about Z by its unsigned angle from up; both directions run
                // left to right, so that turn lands on the segment.
                GenerateCylinder.GetModel(leftLine.gameObject, SingletonBase<ChartConfig>.Instance.lineChartWidth * 0.5f, Vector3.Distance(newPos, leftPos));
                leftLine.localRotation = Quaternion.Euler(0, 0, -Vector3.Angle(Vector3.up, newPos - leftPos));
                leftLine.localPosition = (leftPos + newPos) * 0.5f;
            }

            if (info.rowIndex + 1 < rowCount)
            {
                int index = info.columnIndex * (rowCount - 1) + info.rowIndex + 1;
                var rightLine = info.dataColumnTran.parent.parent.Find("LineNode").GetChild(index - 1);
                Vector3 rightPos = rightLine.localPosition * 2 - oldPos;
                GenerateCylinder.GetModel(rightLine.gameObject, SingletonBase<ChartConfig>.Instance.lineChartWidth * 0.5f, Vector3.Distance(newPos, rightPos));
                rightLine.localRotation = Quaternion.Euler(0, 0, -Vector3.Angle(Vector3.up, rightPos - newPos));
                rightLine.localPosition = (rightPos + newPos) * 0.5f;
            }

            info.dataColumnTran.localPosition = newPos;

            drawArea = ChartUtility.FindParent(info.dataColumnTran, "DrawArea");
            textNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);
            // The label is expected at the same sibling index in DrawAreaTextNode as the point has
            // in its own container.
            var textIndex = info.dataColumnTran.GetSiblingIndex();
            var text = textNode.GetChild(textIndex);
            // A label whose text no longer matches the rounded value is destroyed at once and
            // rebuilt at the same sibling index, so the index lookup still works on the next drag
            // step.
            if (text != null && text.GetComponent<TextObjectInfo>().text != ChartUtility.DecimalApproximation(info.dragValue))
            {
                GameObject.DestroyImmediate(text.gameObject);
                text = null;
            }

            if (text == null)
            {
                var textInfo = ChartUtility.GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, ChartUtility.DecimalApproximation(info.dragValue),
                                                        Justify.CENTER, false, 0);
                GameObject realText = FlyingText.GetObject(null, null, textInfo, false);
                realText.transform.SetParent(textNode, false);
                realText.transform.SetSiblingIndex(textIndex);
                // The new label sits half the point's y scale plus half its own height above the
                // point, and 1.5 line widths toward negative z.
                realText.transform.localPosition = info.dataColumnTran.localPosition
                                                   + new Vector3(0, (info.dataColumnTran.localScale.y * 0.5f + realText.GetComponent<TextObjectInfo>().realHeight * 0.5f),
                                                                 -SingletonBase<ChartConfig>.Instance.lineChartWidth * 0.5f * 3);
            }

            info.controlTran.position = info.dataColumnTran.TransformPoint(new Vector3(0, ((SingletonBase<ChartConfig>.Instance.lineChartWidth * 2.5f + ChartControlHeight(info.controlTran)) * 0.5f) / info.dataColumnTran.localScale.y, 0));
        }

        protected virtual void OnMouseDragEndControl(ChartControlInfo info)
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
            // After the rebuild the handle is placed over the point again, and CopyFrom reloads
            // its indices and values from the rebuilt DataColumn before the drag end is recorded.
            info.controlTran.position = info.dataColumnTran.TransformPoint(new Vector3(0, ((SingletonBase<ChartConfig>.Instance.lineChartWidth * 2.5f + ChartControlHeight(info.controlTran)) *
                           0.5f / _dataColumn.transform.localScale.y), 0));
            info.controlTran.GetComponent<ChartControl>().CopyFrom(_dataColumn);
            RecordDragEnd(_dataColumn);
        }

        /// <summary>
        /// Returns the collider's y size, multiplied by the transform's local y scale unless
        /// includeLocalScale is false: a size of 0.02 at scale 100 gives 2, or 0.02 without the
        /// scale.
        /// </summary>
        protected float ChartControlHeight(Transform controlTran, bool includeLocalScale = true)
        {
            BoxCollider c = controlTran.GetComponent<BoxCollider>();
            if (!includeLocalScale)
            {
                return c.size.y;
            }

            return c.size.y * controlTran.localScale.y;
        }

        /// <summary>
        /// Reuses the label at index, or creates one when no child exists there; a reused label
        /// with different text is replaced and put back at index. The label goes right of the
        /// column by half its x scale plus half the text width, on the column's front face.
        /// </summary>
        protected void CreateTextTip(Transform histogramTextParent, float dataColumnValue, int index, GameObject dataColumnObj)
        {
            GameObject textTip = null;
            if (index < histogramTextParent.childCount)
            {
                textTip = histogramTextParent.GetChild(index).gameObject;
            }

            var textInfo = ChartUtility.GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, ChartUtility.DecimalApproximation(dataColumnValue),
                                                    Justify.CENTER, false, 0);
            if (textTip == null)
            {
                textTip = FlyingText.GetObject(null, null, textInfo, false);
                textTip.transform.SetParent(histogramTextParent, false);
            }
            else if (textTip.GetComponent<TextObjectInfo>().text != textInfo.text)
            {
                GameObject.DestroyImmediate(textTip);
                textTip = FlyingText.GetObject(null, null, textInfo, false);
                textTip.transform.SetParent(histogramTextParent, false);
                textTip.transform.SetSiblingIndex(index);
            }

            textTip.transform.localPosition = dataColumnObj.transform.localPosition + new Vector3(
                                                  dataColumnObj.transform.localScale.x * 0.5f + textTip.GetComponent<TextObjectInfo>().realWidth * 0.5f,
                                                  0, -dataColumnObj.transform.localScale.z * 0.5f);
        }
    }
}
