using System;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// The host's hooks into the chart: each is called when set.
    /// </summary>
    public class ChartEvents : SingletonBase<ChartEvents>
    {
        public Func<Transform, bool> OnMouseDownEvent;
        public Action<bool> OnMouseUpEvent;
        public Action<Texture2D> OnShowCursor;
        public Action OnHideCursor;
        public Action OnShowStartMenuBar;
        public Action OnPushFocusChartDataColumn;
        public Action OnPopFocusChartDataColumn;
        public Action OnUpdateUIData;
        public Action OnPushFocusText3D;
        public Action OnDoDeactiveEditText;
        public Func<PriviZo.FlyingText3D.ItemText.ItemText, FlyingText3DInput> OnEditText;
        public Action<ChartInfo, ChartInfo> OnRecord;
        public Action<ChartType, int, int> OnDataColumnRightMenu;
        public Action<Transform, bool> OnSetMouseEventEnabled;
        public Action<ItemChart> SetChartData;
        public Action<ChartTableCell, bool> SetChartCell;
        public Action<Transform> OnParseTo;
    }
}
