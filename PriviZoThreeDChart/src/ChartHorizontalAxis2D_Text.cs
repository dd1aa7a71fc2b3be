/*
 * Places the category labels under a 2D chart's horizontal axis and measures how much room they
 * need. AttachText creates one label per row name, starts it at the lower-left corner of the draw
 * area, moves it right to its category slot and down past the axis, then centres the parent.
 * Occupy measures the same names with the same text settings and returns the largest label size
 * plus the axis offset, so the layout can reserve that space.
 */
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 水平轴（二维）的文字
    /// </summary>
    public class ChartHorizontalAxis2D_Text
    {
        /// <summary>
        /// 附加文字
        /// </summary>
        /// <param name="axisTextParent">axisTextParent</param>
        /// <param name="chartInfo">chartInfo</param>
        public static void AttachText(Transform axisTextParent, ChartInfo chartInfo)
        {
            var rowNames = chartInfo.table.GetRowNames();
            var values = chartInfo.table.GetTableValues();
            int row = values.GetLength(0);
            int column = values.GetLength(1);

            float barWith;
            bool isLine = chartInfo.chartType == ChartType.Line;
            // Line points sit on row + 1 equal gaps, while bars take the centre of each of row
            // slots. Example: with width 300 and 3 rows, line labels land at 75, 150 and 225, and
            // bar labels (bar width 50, odd multiples) at 50, 150 and 250.
            if (isLine)
            {
                barWith = chartInfo.DrawAreaWidth / (row + 1);
            }
            else
            {
                barWith = chartInfo.DrawAreaWidth / (row * 2);
            }
            for (int i = 0; i < rowNames.Length; i++)
            {
                GameObject axisText = ChartUtility.CreateTextTip(axisTextParent, rowNames[i], i, Justify.Top, false, 0);
                axisText.transform.SetParent(axisTextParent, false);
                //统一将所有“水平轴文本”置于左下角，再移动
                axisText.transform.localPosition = new Vector3((chartInfo.width - chartInfo.DrawAreaWidth) * 0.5f,
                    (chartInfo.height - chartInfo.DrawAreaHeight) * 0.5f,
                    0);
                if (isLine)
                {
                    // Each label is moved down by axisDepth plus axisTextPadding; with the
                    // defaults that is 1 + 8.7 = 9.7.
                    axisText.transform.localPosition += new Vector3(barWith * (i + 1), -SingletonBase<ChartConfig>.Instance.axisDepth - SingletonBase<ChartConfig>.Instance.axisTextPadding, 0);
                }
                else
                {
                    axisText.transform.localPosition += new Vector3(barWith * ((i + 1) * 2 - 1), -SingletonBase<ChartConfig>.Instance.axisDepth - SingletonBase<ChartConfig>.Instance.axisTextPadding, 0);
                }
            
                // Then moved down by half its measured height, so the upper edge of the text sits
                // at the offset above.
                axisText.transform.localPosition += new Vector3(0, -axisText.GetComponent<TextObjectInfo>().realHeight * 0.5f, 0);
            }

            // Runs after every label has been placed, with the label count as its start index.
            ChartUtility.DestroyChildFrom(rowNames.Length, axisTextParent);

            ChartUtility.ToCenter(chartInfo, axisTextParent);
        }

        /// <summary>
        /// 占用
        /// </summary>
        /// <param name="chartInfo">chartInfo</param>
        /// <param name="maxWidth">maxWidth</param>
        /// <param name="maxHeight">maxHeight</param>
        public static void Occupy(ChartInfo chartInfo, out float maxWidth, out float maxHeight)
        {
            #region
            var rowNames = chartInfo.table.GetRowNames();
            var values = chartInfo.table.GetTableValues();
            int row = values.GetLength(0);
            int column = values.GetLength(1);
            TextInfo textInfo = TextInfo.DefaultTextInfo();
            textInfo.richInfo.size = SingletonBase<ChartConfig>.Instance.axisTextSize;
            textInfo.textWidth = 0;
            textInfo.textHeight = 0;
            textInfo.textDirection = TextDirection.Horizontal;    //文本方向为水平
            textInfo.textAdaption = TextAdaption.AutoSizeFollow;
            textInfo.padding.hasHorizontalPadding = false;
            textInfo.padding.hasVerticalPadding = false;
            Attribute attribute = default(Attribute);
            maxWidth = 0;
            maxHeight = 0;
            for (int i = 0; i < rowNames.Length; i++)
            {
                // ParseText gets back the textInfo from the previous name, so settings carry over
                // from one label to the next.
                textInfo = ChartUtility.ParseText(rowNames[i], textInfo, Justify.Top);

                attribute = FlyingText.ParseToAttribute(textInfo);
                attribute.text = rowNames[i];
                TextDataConversionUtility.Conversion(ref attribute);
                if (attribute.realWidth > maxWidth)
                {
                    maxWidth = attribute.realWidth;
                }
                if (attribute.realHeight > maxHeight)
                {
                    maxHeight = attribute.realHeight;
                }
            }
            // Adds the same downward offset that AttachText applies. With no row names, width is 0
            // and height is only that offset, 9.7 with the defaults.
            maxHeight = maxHeight + SingletonBase<ChartConfig>.Instance.axisDepth + SingletonBase<ChartConfig>.Instance.axisTextPadding;
            #endregion
        }

    }
}
