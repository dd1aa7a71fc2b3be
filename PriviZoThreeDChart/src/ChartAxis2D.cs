using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// The value texts beside the vertical axis and the row names under the horizontal one, made
    /// anew on each build of the chart.
    /// </summary>
    public static class ChartAxis2D
    {
        public static void AttachAxis(Transform chartRoot, ChartInfo chartInfo)
        {
            Transform axisText = ChartUtility.GetNode("AxisText", chartRoot);
            for (int i = axisText.childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(axisText.GetChild(i).gameObject);
            }
            if (ChartUtility.IsShowAxis(chartInfo))
            {
                ChartVerticalAxis2D_Text.AttachText(axisText, chartInfo);
                ChartHorizontalAxis2D_Text.AttachText(axisText, chartInfo);
            }
        }
    }
}
