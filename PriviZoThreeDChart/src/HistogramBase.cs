/*
 * Defines the histogram variants and a base for bar charts whose columns can be dragged to set new
 * values. Clicking a column when childChartIndex is 1 or 2 moves the shared control object from
 * ChartConfig onto that column and connects its drag events. Each drag step writes the value into
 * the table, then rebuilds only the dragged column's mesh, hit box and value label. The end of the
 * drag writes the value again and rebuilds the whole chart through ChartUtility.CreateChart.
 * RecordDragStart and RecordDragEnd mark the start and end of each drag.
 */
using UnityEngine;
using PriviZo.FlyingText3D;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 柱状图表类型
    /// </summary>
    public enum HistogramType
    {
        /// <summary>
        /// 单组立方体图
        /// </summary>
        GroupGraphCube,
        /// <summary>
        /// 单组圆柱体图
        /// </summary>
        GroupGraphCylinder,

        /// <summary>
        /// 多组立方体图
        /// </summary>
        ClusterGraphCube,
        /// <summary>
        /// 多组圆柱体图
        /// </summary>
        ClusterGraphCylinder,
        /// <summary>
        /// childChartIndex is cast straight to this enum, so member order matters: these two are 4
        /// and 5, and the members above are 0 to 3.
        /// </summary>
        StackedColumnChart,
        PercentageStackedColumnChart,
    }

    public abstract class HistogramBase : ChartBase
    {
        public abstract GameObject GetChart(GameObject chartObj, ChartInfo chartInfo, HistogramType barGraphType);

        protected virtual void OnMouseDownDataColumn(DataColumn dataColumn)
        {
            if (dataColumn.chartInfo.childChartIndex == 1 || dataColumn.chartInfo.childChartIndex == 2)  //堆积图、百分比堆积
            {
                var control = SingletonBase<ChartConfig>.Instance.ControlObject;
                // Parenting with worldPositionStays false keeps the local values, which the next
                // lines then set. Position is set last because it depends on the control's
                // collider height at the new scale.
                control.transform.SetParent(dataColumn.transform.parent.parent, false);
                control.transform.localScale = Vector3.one * 100;
                control.transform.localRotation = Quaternion.identity;
                SetControlPositon(dataColumn.height, control.transform, dataColumn.transform);

                var script = ChartUtility.GetComponent<ChartControl>(control);
                script.CopyFrom(dataColumn);
                // The control object is one shared instance that moves from column to column.
                // Clearing old listeners first stops handlers from earlier clicks, possibly on
                // other charts, from firing too.
                script.onMouseDrag.RemoveAllListeners();
                script.onMouseDrag.AddListener(OnMouseDragControl);
                script.onMouseDragEnd.RemoveAllListeners();
                script.onMouseDragEnd.AddListener(OnMouseDragEndControl);
                AppUtility.SetActive(script, true);
                RecordDragStart(dataColumn);    //步增设置该标识
            }
        }

        protected virtual void OnMouseDragControl(ChartControlInfo info)
        {
            // The table uses 1-based rows and columns, so both 0-based indices from info are
            // shifted up by one.
            info.chartInfo.table.SetData(info.rowIndex + 1, info.columnIndex + 1, ChartUtility.FloatToString(info.dragValue));

            HistogramType histogramType = (HistogramType)info.chartInfo.childChartIndex;
            if (histogramType == HistogramType.ClusterGraphCube)
            {
                GenerateCube.GetModel(info.dataColumnTran.gameObject, info.width, info.newHeight, info.depth, null, ChartColliderType.BoxCollider);
                AttachCollider(info.dataColumnTran.gameObject, info.width, info.newHeight, info.depth);
            }
            else if (histogramType == HistogramType.ClusterGraphCylinder)
            {
                float r = 0;
                // The radius is half of the smaller of column width and draw-area depth. Width 40
                // and depth 30 give r = 15 and a 30 x h x 30 hit box.
                if (info.width > info.chartInfo.DrawAreaDepth)
                {
                    r = info.chartInfo.DrawAreaDepth * 0.5f;
                }
                else
                {
                    r = info.width * 0.5f;
                }
                GenerateCylinder.GetModel(info.dataColumnTran.gameObject, r, info.newHeight, null, false);
                AttachCollider(info.dataColumnTran.gameObject, r * 2, info.newHeight, r * 2);
            }
            else
            {
                // Other types stop here. The table already holds the new value, but the mesh and
                // label stay unchanged until the drag ends and the chart is rebuilt.
                return;
            }

            // Moves the column up by half its height change, so 100 to 140 moves it up by 20. For
            // a mesh centred on its origin, this keeps the base in place.
            info.dataColumnTran.localPosition += new Vector3(0, (info.newHeight - info.oldHeight) * 0.5f, 0);  //碰撞盒是模型的微调把 所以模型位置要变化下
            var drawArea = ChartUtility.FindParent(info.dataColumnTran, "DrawArea");
            var textNode = ChartUtility.GetNode("DrawAreaTextNode", drawArea);      // 找到用于放置文本的结点

            // The label is found at the same sibling index as the column under DrawAreaTextNode.
            // This only works while the columns and labels stay in matching order.
            int dataIndex = info.dataColumnTran.GetSiblingIndex();
            var oldText = textNode.GetChild(dataIndex);
            if (oldText != null)
            {
                // The label is rebuilt only when its text changes. DestroyImmediate removes it at
                // once, so the new label can take the same sibling index in this same call.
                if (oldText.GetComponent<TextObjectInfo>().text != ChartUtility.DecimalApproximation(info.dragValue))
                {
                    GameObject.DestroyImmediate(oldText.gameObject);
                    oldText = null;
                }
            }
            if (oldText == null)
            {
                var textInfo = ChartUtility.GetTextInfo(SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, ChartUtility.DecimalApproximation(info.dragValue));
                var textObj = FlyingText.GetObject(null, null, textInfo);
                textObj.transform.SetParent(textNode, false);
                textObj.transform.SetSiblingIndex(dataIndex);
                // Places the label's centre half the column height plus half the label height
                // above the column's centre, so the label sits on top of the column.
                textObj.transform.localPosition = info.dataColumnTran.localPosition + new Vector3(0, info.newHeight * 0.5f + textObj.GetComponent<TextObjectInfo>().realHeight * 0.5f, 0);
            }
            SetControlPositon(info.newHeight, info.controlTran, info.dataColumnTran);
        }

        protected virtual void OnMouseDragEndControl(ChartControlInfo info)
        {
            info.chartInfo.table.SetData(info.rowIndex + 1, info.columnIndex + 1, ChartUtility.FloatToString(info.dragValue));

            // Finds the GraphAndChart above the column so the whole chart can be rebuilt there. If
            // none is found, CreateChart receives null.
            var gai = AppUtility.GetComponentInParentDeep<GraphAndChart>(info.dataColumnTran);
            GameObject gai_obj = null;
            if (gai != null)
            {
                gai_obj = gai.gameObject;
            }
            ChartUtility.CreateChart(gai_obj, info.chartInfo);

            // Reads the column height again after the rebuild, so the control and its copied data
            // match the final geometry and not the drag preview.
            var dc = info.dataColumnTran.GetComponent<DataColumn>();
            SetControlPositon(dc.height, info.controlTran, info.dataColumnTran);
            info.controlTran.GetComponent<ChartControl>().CopyFrom(dc);
            RecordDragEnd(dc);    //步增设置该标识
        }

        protected void SetControlPositon(float dataColumnHeight, Transform controlTran, Transform dataColumnTran)
        {
            // A positive column gets the control above its top, and a negative one gets it below
            // its bottom. With height 100, control height 20 and text size 10, the control sits at
            // y = 60 + 10 = 70.
            if (dataColumnHeight >= 0)
            {
                //控件放的位置为数据柱原点+数据柱高度的一半+控件高度的一半+文本高度
                controlTran.position = dataColumnTran.TransformPoint(new Vector3(0, (dataColumnHeight + ChartControlHeight(controlTran)) * 0.5f + SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, 0));
            }
            else
            {
                controlTran.position = dataColumnTran.TransformPoint(new Vector3(0, (dataColumnHeight - ChartControlHeight(controlTran)) * 0.5f - SingletonBase<ChartConfig>.Instance.chartDataColumnTextSize, 0));
            }
        }

        protected float ChartControlHeight(Transform controlTran)
        {
            // Collider height times local scale. With the scale of 100 set on click, a collider
            // 0.2 tall gives 20.
            return controlTran.GetComponent<BoxCollider>().size.y * controlTran.localScale.y;
        }

        protected void AttachCollider(GameObject dataColumnObj, float dataColumnWidth, float dataColumnHeight, float dataColumnDepth)
        {
            var cols = dataColumnObj.GetComponents<Collider>();
            BoxCollider col;
            // With fewer than two colliders there is no hit box yet, so one is added. Otherwise
            // the second collider is reused, so repeated drags never stack boxes.
            if (cols.Length <= 1)
            {
                col = dataColumnObj.AddComponent<BoxCollider>();
            }
            else
            {
                col = cols[1] as BoxCollider;
            }
            // The hit box is a fixed 28 units tall and sits on top of the column. For height 100
            // its centre is at 64, so it spans 50 to 78.
            float boxHeight = 28;
            col.size = new Vector3(dataColumnWidth, boxHeight, dataColumnDepth);
            col.center = new Vector3(0, dataColumnHeight * 0.5f + boxHeight * 0.5f, 0);
        }
    }
}
