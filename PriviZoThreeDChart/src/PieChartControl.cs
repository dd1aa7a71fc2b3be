/*
 * Acts as the drag handle for one edge of a pie sector. On press it stores the mouse direction
 * from the sector center, measured on the plane the sector faces. On drag it measures the angle
 * between that stored direction and the current one, turns it into a new angle and value, snaps
 * the value to a step, clamps the result and raises onMouseDrag with the old and new figures.
 * CopyFrom must run before any press, since the drag math reads dataColumnTran, angle, valueLength
 * and increment from it. On release it raises onMouseDragEnd.
 */
using PriviZo.FlyingText3D;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 三維餅圖數據條控制器
    /// </summary>
    public class PieChartControl : ChartControlBase
    {
        /// <summary>
        /// This holds the result of the global mouse-down callback, which is handed back to the
        /// mouse-up callback on release.
        /// </summary>
        private bool _isCanMultiSelect;
        /// <summary>
        /// This flag flips each time a drag pulls the angle below zero, and it travels in the
        /// control info so SetControlPosition can swap the two handles.
        /// </summary>
        private bool _isReverse;
        /// <summary>
        /// This is the reference direction on the sector plane; it is moved to the current mouse
        /// direction after each applied angle change, so every drag step is measured from the last
        /// one.
        /// </summary>
        private Vector3 _mouseDirection;

        /// <summary>
        /// 滑鼠拖拽事件
        /// </summary>
        public class MouseEvent : UnityEngine.Events.UnityEvent<PieChartControlInfo> { }

        /// <summary>
        /// Each control has its own event instance, and PieChartBase clears its listeners before
        /// adding new ones.
        /// </summary>
        private MouseEvent _onMouseDrag = new MouseEvent();

        /// <summary>
        /// 拖拽事件
        /// </summary>
        public MouseEvent onMouseDrag
        {
            get { return _onMouseDrag; }
            set { _onMouseDrag = value; }
        }

        private MouseEvent _onMouseDragEnd = new MouseEvent();

        /// <summary>
        /// 當完成拖拽事件
        /// </summary>
        public MouseEvent onMouseDragEnd
        {
            get { return _onMouseDragEnd; }
            set { _onMouseDragEnd = value; }
        }

        /// <summary>
        /// 圖表信息
        /// </summary>
        public ChartInfo chartInfo { get; set; }

        /// <summary>
        /// 數據條變換
        /// </summary>
        public Transform dataColumnTran { get; set; }

        /// <summary>
        /// 行索引
        /// </summary>
        public int rowIndex { get; set; }

        /// <summary>
        /// 列索引
        /// </summary>
        public int columnIndex { get; set; }

        /// <summary>
        /// 角度
        /// </summary>
        public float angle { get; set; }

        /// <summary>
        /// 數值
        /// </summary>
        public float value { get; set; }

        /// <summary>
        /// 外徑半徑
        /// </summary>
        public float outerCircleRadius { get; set; }

        /// <summary>
        /// 內徑半徑
        /// </summary>
        public float innerCircleRadius { get; set; }

        /// <summary>
        /// 厚度
        /// </summary>
        public float depth { get; set; }

        /// <summary>
        /// 增量
        /// </summary>
        public decimal increment { get; set; }

        /// <summary>
        /// 數值長度
        /// </summary>
        public float valueLength { get; private set; }

        /// <summary>
        /// 是否增長
        /// </summary>
        public bool isClockwiseIncreasing { get; set; }

        /// <summary>
        /// 滑鼠按下控制器時
        /// </summary>
        public override void OnMouseDownControl()
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var intersectPoint = Vector3.zero;
            // The mouse ray is intersected with the plane through the sector position, using the
            // sector's forward vector as the normal. On a miss the previous reference direction
            // stays in place.
            bool isHitPlane = MathfHelper.CalPlaneLineIntersectPoint(dataColumnTran.forward, dataColumnTran.position, ray.direction, ray.origin, out intersectPoint);
            if (isHitPlane)
            {
                _mouseDirection = intersectPoint - dataColumnTran.position;
            }

            if (SingletonBase<ChartEvents>.Instance.OnMouseDownEvent != null)
            {
                _isCanMultiSelect = SingletonBase<ChartEvents>.Instance.OnMouseDownEvent(transform);
            }

            // Every new press starts without the reversed state.
            _isReverse = false;

            //Show Cursor Icon
            ShowCursor();
        }

        /// <summary>
        /// 滑鼠拖拽控制器時
        /// </summary>
        public override void OnMouseDragControl()
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var intersectPoint = Vector3.zero;
            bool isHitPlane = MathfHelper.CalPlaneLineIntersectPoint(dataColumnTran.forward, dataColumnTran.position, ray.direction, ray.origin, out intersectPoint);
            if (isHitPlane)
            {
                var dir = intersectPoint - dataColumnTran.position;
                // dir90 is the reference direction turned 90 degrees around the back axis. A
                // current direction within 90 degrees of it lies on that side of the reference.
                var dir90 = Quaternion.AngleAxis(90, dataColumnTran.TransformDirection(Vector3.back)) * _mouseDirection;

                // Vector3.Angle returns an unsigned 0..180 value, so the side test below supplies
                // the sign.
                var newAngleDelta = Vector3.Angle(_mouseDirection, dir);

                var isOpositeDirection = Vector3.Angle(dir90, dir) <= 90;

                if (!Mathf.Approximately(newAngleDelta, 0))
                {
                    var angle = this.angle;
                    // Calc New Angle
                    if (isOpositeDirection)
                    {
                        // Which side counts as growth depends on the handle: the same mouse move
                        // grows one handle's sector and shrinks the other's.
                        if (isClockwiseIncreasing)
                        {
                            angle = angle + newAngleDelta;
                        }
                        else
                        {
                            angle = angle - newAngleDelta;
                        }
                    }
                    else
                    {
                        if (isClockwiseIncreasing)
                        {
                            angle = angle - newAngleDelta;
                        }
                        else
                        {
                            angle = angle + newAngleDelta;
                        }
                    }

                    // Calc New Value Base on Angle
                    float value = valueLength / 360 * angle;

                    bool isReverse = false;
                    float tmpValue = 0;

                    // The value is snapped to a multiple of increment, and the angle is scaled by
                    // the same ratio. For example, with a step of 0.5, a value of 50.3 becomes
                    // 50.5 and the angle is multiplied by 50.5/50.3.
                    if (increment != 0m && !Mathf.Approximately(value, 0))
                    {
                        float tmp = value;
                        value = (float)(Mathf.RoundToInt((float)((decimal)value / increment)) * increment);
                        angle = angle * (value / tmp);
                    }

                    // Limit 0 ~ 360
                    if (angle < 0)
                    {
                        // Pulling past a whole negative turn sets the sector to full size.
                        if (angle < -360)
                        {
                            angle = 360;
                            value = valueLength;
                        }
                        else
                        {
                            // A smaller negative angle is held at zero and marks a reversal
                            // instead.
                            isReverse = true;
                            tmpValue = value;
                            // Cannot Increacse
                            value = 0;
                            angle = 0;
                        }
                    }
                    else if (angle > 360)
                    {
                        angle = 360;
                        value = valueLength;
                    }

                    // Change Rotation
                    if (isReverse)
                    {
                        // The first event brings the sector to zero. The handle then switches its
                        // growth direction and flips _isReverse, so the second event is raised
                        // with the switched direction.
                        onMouseDrag.Invoke(GetControlInfo(angle, value));
                        angle = -angle;
                        isClockwiseIncreasing = !isClockwiseIncreasing;
                        if (value > this.value)
                        {
                            OnDragIncrease();
                        }
                        else if (value < this.value)
                        {
                            OnDragDecrease();
                        }
                        _isReverse = !_isReverse;
                        if (this.angle != angle)
                        {
                            _mouseDirection = dir;
                        }
                        var info = GetControlInfo(angle, value);

                        this.value = value;
                        this.angle = angle;

                        onMouseDrag.Invoke(info);
                    }
                    else
                    {
                        // The info is built before the fields are updated, so it carries the
                        // previous value and angle as the old figures.
                        var info = GetControlInfo(angle, value);
                        if (value > this.value)
                        {
                            OnDragIncrease();
                        }
                        else if (value < this.value)
                        {
                            OnDragDecrease();
                        }
                        // The reference direction moves only when the angle actually changed; when
                        // snapping leaves the angle as it was, mouse motion keeps building up from
                        // the old reference.
                        if (this.angle != angle)
                        {
                            _mouseDirection = dir;
                        }
                        // Outside the reverse case the stored value becomes the new snapped
                        // value.
                        this.value = value;
                        this.angle = angle;

                        onMouseDrag.Invoke(info);
                    }
                }
            }
            //Show Cursor Icon
            ShowCursor();
        }

        /// <summary>
        /// 獲取控制信息
        /// </summary>
        /// <param name="newAngle"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private PieChartControlInfo GetControlInfo(float newAngle, float newValue)
        {
            // The old figures are the control's current value and angle; the new figures are the
            // arguments.
            return new PieChartControlInfo()
            {
                chartInfo = chartInfo,
                controlTran = transform,
                dataColumnTran = dataColumnTran,
                rowIndex = rowIndex,
                columnIndex = columnIndex,
                oldValue = value,
                newValue = newValue,
                oldAngle = angle,
                newAngle = newAngle,
                outerCircleRadius = outerCircleRadius,
                innerCircleRadius = innerCircleRadius,
                depth = depth,
                isClockwiseIncreasing = isClockwiseIncreasing,
                isReverse = _isReverse
            };
        }

        /// <summary>
        /// 滑鼠拖拽鬆開控制器時
        /// </summary>
        public override void OnMouseUpControl()
        {
            // The drag-end event carries the final state as both the old and the new figures.
            _onMouseDragEnd.Invoke(GetControlInfo(angle, value));

            if (SingletonBase<ChartEvents>.Instance.OnMouseUpEvent != null)
            {
                SingletonBase<ChartEvents>.Instance.OnMouseUpEvent(_isCanMultiSelect);
            }

            //Disable cursor icon
            ClearArrowHighlight();
            // The cursor is hidden through a coroutine, so the hiding can finish over later
            // frames.
            StartCoroutine(HideCursor());
        }

        /// <summary>
        /// 從數據條中複製初始化數據
        /// </summary>
        /// <param name="dataColumn"></param>
        public override void CopyFrom(DataColumn dataColumn)
        {
            chartInfo = dataColumn.chartInfo;
            dataColumnTran = dataColumn.transform;
            rowIndex = dataColumn.rowIndex;
            columnIndex = dataColumn.columnIndex;
            angle = dataColumn.angle;
            value = dataColumn.value;
            valueLength = dataColumn.valueLength;
            outerCircleRadius = dataColumn.outerCircleRadius;
            innerCircleRadius = dataColumn.innerCircleRadius;
            depth = dataColumn.depth;
            // The snap step is 1 percent of the vertical axis main unit; a MainUnit of 10 gives
            // steps of 0.1. The decimal type keeps the step exact when it is used in the rounding.
            increment = (decimal)dataColumn.chartInfo.chartVerticalAxisData.MainUnit * 0.01m;
        }

        /// <summary>
        /// 當數據條增加時
        /// </summary>
        public override void OnDragIncrease()
        {
            // The increasing handle lights the up arrow on growth; the other handle lights the
            // down arrow, so the arrow follows the mouse motion rather than the value.
            if (isClockwiseIncreasing)
            {
                HighlightUpArrow();
            }
            else
            {
                HighlightDownArrow();
            }
        }

        /// <summary>
        /// 當數據條減少時
        /// </summary>
        public override void OnDragDecrease()
        {
            if (isClockwiseIncreasing)
            {
                HighlightDownArrow();
            }
            else
            {
                HighlightUpArrow();
            }
        }
    }
}
