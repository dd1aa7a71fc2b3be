/*
 * Turns a mouse drag on a chart's control handle into a new height and value for one data column.
 * CopyFrom takes a snapshot of the column first. Mouse-down records the starting point on the
 * control's up axis. Each drag step converts the movement into a height change, maps it to a
 * value, clamps it at zero and snaps it to one hundredth of the axis main unit. It then highlights
 * an arrow and raises onMouseDrag. Mouse-up raises onMouseDragEnd and clears the highlight and the
 * cursor.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.ThreeDChart
{
    public class ChartControl : ChartControlBase
    {
        /// <summary>
        /// Subclasses UnityEvent&lt;ChartControlInfo&gt;, so listeners receive the full drag state.
        /// </summary>
        public class MouseEvent : UnityEvent<ChartControlInfo> { }

        private MouseEvent _onMouseDrag = new MouseEvent();
        private MouseEvent _onMouseDragEnd = new MouseEvent();
        /// <summary>
        /// The drag position from the last step; each step measures only the distance moved since
        /// then.
        /// </summary>
        private Vector3 _prevDragPoint = Vector3.zero;

        /// <summary>
        /// Holds what OnMouseDownEvent returned, and is handed back to OnMouseUpEvent when the
        /// button is released.
        /// </summary>
        private bool _isCanMultiSelect;

        public MouseEvent onMouseDrag
        {
            get
            {
                return _onMouseDrag;
            }

            set
            {
                _onMouseDrag = value;
            }
        }

        public MouseEvent onMouseDragEnd
        {
            get
            {
                return _onMouseDragEnd;
            }

            set
            {
                _onMouseDragEnd = value;
            }
        }

        public ChartInfo chartInfo { get; set; }

        public Transform dataColumnTran { get; set; }

        public int rowIndex { get; set; }

        public int columnIndex { get; set; }

        public float width { get; set; }

        public float height { get; set; }

        public float depth { get; set; }

        public float value { get; set; }

        /// <summary>
        /// Snapping step for dragged values; zero turns snapping off.
        /// </summary>
        public decimal increment { get; set; }

        /// <summary>
        /// The private setter means it changes only in CopyFrom; it is the value that a full
        /// draw-area height stands for.
        /// </summary>
        public float valueLength { get; private set; }

        public bool isLeftControl { get; set; }

        public override void OnMouseDownControl()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 intersectPoint;
            // The mouse ray is intersected with the plane through the control that faces along its
            // forward axis. If the ray runs parallel to that plane, no start point is recorded.
            if (MathfHelper.CalPlaneLineIntersectPoint(transform.forward, transform.position, ray.direction, ray.origin, out intersectPoint))
            {
                // The hit point is passed to MathfHelper.LianZX_JD with the control's up line and
                // a line through the hit point along its local right; the result is kept as the
                // start of the drag.
                _prevDragPoint = MathfHelper.LianZX_JD(transform.position, transform.TransformPoint(Vector3.up), intersectPoint, intersectPoint + transform.TransformDirection(Vector3.right));
            }

            if (SingletonBase<ChartEvents>.Instance.OnMouseDownEvent != null)
            {
                _isCanMultiSelect = SingletonBase<ChartEvents>.Instance.OnMouseDownEvent(this.transform);
            }

            ShowCursor();
        }

        public override void OnMouseDragControl()
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 intersectPoint;
            if (MathfHelper.CalPlaneLineIntersectPoint(transform.forward, transform.position, ray.direction, ray.origin, out intersectPoint))
            {
                Vector3 dragPoint = MathfHelper.LianZX_JD(transform.position, transform.TransformPoint(Vector3.up), intersectPoint, intersectPoint + transform.TransformDirection(Vector3.right));
                Vector3 offset = dragPoint - _prevDragPoint;
                // The drag length in the control's local space is divided by the column's
                // world-to-local scale factor on y, so the height change is in the column's own
                // units.
                float dis = transform.InverseTransformDirection(offset).magnitude / (dataColumnTran.lossyScale.y / dataColumnTran.localScale.y);
                // A magnitude has no sign, so the direction comes from the dot product with local
                // up: moving downward shrinks the height.
                if (Vector3.Dot(offset, transform.TransformDirection(Vector3.up)) < 0)
                {
                    dis = -dis;
                }

                float tempNewHeight = dis + height;
                float tempNewValue = 0f;
                if (!Mathf.Approximately(chartInfo.DrawAreaHeight, 0f))
                {
                    // Example: DrawAreaHeight 200, valueLength 100 and a new height of 50 give a
                    // value of 25. If DrawAreaHeight is about zero, the value stays 0 and the
                    // height is not clamped.
                    tempNewValue = tempNewHeight / chartInfo.DrawAreaHeight * valueLength;

                    // Makes the value follow the sign of the height even when valueLength is
                    // negative.
                    if (tempNewHeight < 0 && tempNewValue > 0)
                    {
                        tempNewValue = -tempNewValue;
                    }

                    // Values below zero are clamped, and the height is reset along with the value
                    // so the bar never drops below the base.
                    if (tempNewValue < 0)
                    {
                        tempNewValue = 0;
                        tempNewHeight = 0;
                    }
                }

                if (increment != 0.0m)
                {
                    // Example: MainUnit 10 gives an increment of 0.1, so 25.37 becomes 253.7,
                    // rounds to 254 and ends as 25.4.
                    tempNewValue = (float)(Mathf.RoundToInt((float)((decimal)tempNewValue / increment)) * increment);
                }

                // Compared with the previous value: a rise lights the up arrow and a fall lights
                // the down arrow. If the value does not change, the highlight stays as it was.
                if (tempNewValue > value)
                {
                    OnDragIncrease();
                }
                else if (tempNewValue < value)
                {
                    OnDragDecrease();
                }

                // Built before height is overwritten, so oldHeight is the height before this step.
                ChartControlInfo newInfo = GetControlInfo(tempNewValue, tempNewHeight, height);

                _prevDragPoint = dragPoint;
                height = tempNewHeight;
                value = tempNewValue;

                _onMouseDrag.Invoke(newInfo);
            }

            ShowCursor();
        }

        public override void OnMouseUpControl()
        {
            if (SingletonBase<ChartEvents>.Instance.OnMouseUpEvent != null)
            {
                SingletonBase<ChartEvents>.Instance.OnMouseUpEvent(_isCanMultiSelect);
            }
            // Passes the current height as both old and new height, since nothing moves on
            // release.
            _onMouseDragEnd.Invoke(GetControlInfo(value, height, height));
            ClearArrowHighlight();
            StartCoroutine(HideCursor());
        }

        /// <summary>
        /// Must run before any mouse handler, because drag steps read chartInfo and dataColumnTran.
        /// The increment comes from the vertical axis's MainUnit times 0.01, computed in decimal.
        /// </summary>
        public override void CopyFrom(DataColumn dataColumn)
        {
            chartInfo = dataColumn.chartInfo;
            dataColumnTran = dataColumn.transform;
            rowIndex = dataColumn.rowIndex;
            columnIndex = dataColumn.columnIndex;
            width = dataColumn.width;
            height = dataColumn.height;
            depth = dataColumn.depth;
            value = dataColumn.value;
            valueLength = dataColumn.valueLength;
            increment = (decimal)dataColumn.chartInfo.chartVerticalAxisData.MainUnit * 0.01m;
        }

        public override void OnDragIncrease()
        {
            HighlightUpArrow();
        }

        public override void OnDragDecrease()
        {
            HighlightDownArrow();
        }

        private ChartControlInfo GetControlInfo(float newValue, float newHeight, float oldHeight)
        {
            return new ChartControlInfo
            {
                chartInfo = chartInfo,
                controlTran = transform,
                dataColumnTran = dataColumnTran,
                rowIndex = rowIndex,
                columnIndex = columnIndex,
                oldHeight = oldHeight,
                newHeight = newHeight,
                width = width,
                depth = depth,
                dragValue = newValue,
                isLeftControl = isLeftControl
            };
        }
    }
}
