/*
 * Holds the data behind one rendered chart element and raises a UnityEvent when the element is
 * clicked, telling single clicks from quick repeats. Chart builders such as ClusterHistogram fill
 * the properties when they make each element and subscribe to onMouseDown.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.ThreeDChart
{

    /// <summary>
    /// 数据列
    /// </summary>
    public class DataColumn : MonoBehaviour
    {

        #region 属性

        public MouseEvent onMouseDown
        {
            get { return _onMouseDown; }
            set { _onMouseDown = value; }
        }

        public ChartInfo chartInfo { get; set; }

        public int rowIndex { get; set; }
        public int columnIndex { get; set; }

        /// <summary>
        /// x轴数据值
        /// </summary>
        public float value { get; set; }

        public float valueLength { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public float width { get; set; }
        /// <summary>
        /// 高度
        /// </summary>
        public float height { get; set; }
        /// <summary>
        /// 厚度
        /// </summary>
        public float depth { get; set; }
        /// <summary>
        /// 夹角
        /// </summary>
        public float angle { get; set; }

        /// <summary>
        /// 外圆
        /// </summary>
        public float outerCircleRadius { get; set; }
        /// <summary>
        /// 内圆
        /// </summary>
        public float innerCircleRadius { get; set; }

        /// <summary>
        /// 是否为单击，单击打开或关闭信息框，区分双击
        /// </summary>
        public bool isSingleClick { get; private set; }

        #endregion

        private MouseEvent _onMouseDown = new MouseEvent();
        private static float prevMouseDownTime = 0;

        private void Awake()
        {
            // Every data column gets the same tag from ChartConfig when it wakes.
            gameObject.tag = ChartConfig.ChartDataColumnTag;
        }


        public void OnMouseDownColumn()
        {
            // prevMouseDownTime is static, so the 0.35 s window spans all columns: a click within
            // 0.35 s of a click on any column is not single. The flag is set before the listeners
            // run so they can read it, and the time is stored only after they return.
            isSingleClick = Time.realtimeSinceStartup - prevMouseDownTime > 0.35f;
            _onMouseDown.Invoke(this);
            prevMouseDownTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public class MouseEvent : UnityEvent<DataColumn> { }
    }
}
