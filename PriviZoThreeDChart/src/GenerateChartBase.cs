/*
 * Base class for chart generators: subclasses build the chart in GetChart. The shared helpers draw
 * the title, reserving its space in chartInfo.topPadding, and copy size and paddings onto a
 * GraphAndChart.
 */
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 生成图片基类
    /// 子类必须实现GetChart方法
    /// </summary>
    public abstract class GenerateChartBase
    {
        /// <summary>
        /// 获取图表
        /// </summary>
        /// <param name="oldChart">已经生成的图表</param>
        /// <param name="chartInfo">图表数据</param>
        /// <returns></returns>
        public abstract GameObject GetChart(GameObject oldChart, ChartInfo chartInfo);

        /// <summary>
        /// 生成标题
        /// </summary>
        /// <param name="chartTran"></param>
        /// <param name="chartInfo"></param>
        protected void CrateTitle(Transform chartTran, ChartInfo chartInfo)
        {

            // When the title is shown, its text object is reused or created under Title and placed
            // at the top. Its height plus titleYPadding is then added to chartInfo.topPadding, and
            // every call adds it again.
            Transform titleNode = ChartUtility.GetNode("Title", chartTran);
            //图表标题
            if (chartInfo.chartTitle.isShow)
            {
                titleNode.tag = Text3DSetting.TextTag;

                titleNode.localPosition = Vector3.zero;

                TextInfo textInfo;
                // A title without paragraph data is built from its font size and plain text, then
                // copied back into the title so later calls take the parse branch.
                if (chartInfo.chartTitle.title.ParagraphInfo == null || chartInfo.chartTitle.title.ParagraphInfo.Count == 0)
                {
                    textInfo = ChartUtility.GetTextInfo(chartInfo.chartTitle.fontSize, chartInfo.chartTitle.title.Text);
                    textInfo.maxWidth = chartInfo.DrawAreaWidth;
                    chartInfo.chartTitle.title.CopyFrom(textInfo);
                }
                else
                {
                    textInfo = TextInfo.ParseTextInfo(chartInfo.chartTitle.title);
                    textInfo.maxWidth = chartInfo.DrawAreaWidth;
                }

                TextObjectInfo oldTextObj = titleNode.GetComponentInChildren<TextObjectInfo>();
                GameObject textObj = FlyingText.GetObject(
                    oldTextObj == null ? null : oldTextObj.gameObject,
                    null,
                    textInfo,
                    false);

                textObj.transform.SetParent(titleNode, false);
                TextObjectInfo titleTextObjectInfo = textObj.GetComponent<TextObjectInfo>();
                // The text's top edge sits titleYPadding below the chart's top. E.g. chart height
                // 400, padding 10 and text height 30 give y = 200 - 10 - 15 = 175.
                textObj.transform.localPosition = new Vector3(0f, chartInfo.height * 0.5f - ChartConfig.Instance.titleYPadding - titleTextObjectInfo.realHeight * 0.5f, 0f);

                chartInfo.chartTitle.title.Width = 0f;
                chartInfo.chartTitle.title.Height = titleTextObjectInfo.height;
                chartInfo.chartTitle.title.MaxWidth = chartInfo.DrawAreaWidth;


                //图标标题加上标题高度
                float height = titleTextObjectInfo.realHeight + ChartConfig.Instance.titleYPadding;
                chartInfo.topPadding += height;
            }
        }

        /// <summary>
        /// 拷贝数据
        /// </summary>
        /// <param name="from">from</param>
        /// <param name="to">to</param>
        protected void CopyDataToChart(ChartInfo from, GraphAndChart to)
        {
            to.width = from.width;
            to.height = from.height;
            // Depth comes from GetDepth(), while the other values are copied straight from fields.
            to.depth = from.GetDepth();
            to.leftPadding = from.leftPadding;
            to.rightPadding = from.rightPadding;
            to.topPadding = from.topPadding;
            to.bottomPadding = from.bottomPadding;
        }
    }
}
