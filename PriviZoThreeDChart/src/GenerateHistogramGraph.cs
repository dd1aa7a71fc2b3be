/*
 * Builds a histogram chart object by reusing oldChart or creating one with a GraphAndChart
 * component. A builder is chosen from chartInfo.childChartIndex, and the title, legend and 2D axis
 * are attached before it runs. The builder then fills the object, and chartInfo is stored on the
 * result's GraphAndChart.
 */
using PriviZo.DataProvider;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    ///   <para>生成统计图表</para>
    /// </summary>
    public class GenerateHistogramGraph : GenerateChartBase
    {
        public override GameObject GetChart(GameObject oldChart, ChartInfo chartInfo)
        {
            GameObject sourceObject = oldChart;
            if (sourceObject == null)
            {
                sourceObject = new GameObject("Histogram", typeof(GraphAndChart));
            }
            HistogramBase histogramBase = null;
            HistogramType histogramType = (HistogramType)chartInfo.childChartIndex;
            // Both cluster variants share ClusterHistogram and receive histogramType to tell them
            // apart. childChartIndex must match one of the four cases, or histogramBase is still
            // null at the GetChart call below.
            switch (histogramType)
            {
                case HistogramType.ClusterGraphCube:
                case HistogramType.ClusterGraphCylinder:
                    histogramBase = new ClusterHistogram();
                    break;
                case HistogramType.StackedColumnChart:
                    histogramBase = new StackedColumnHistogram();
                    break;
                case HistogramType.PercentageStackedColumnChart:
                    histogramBase = new PercentageStackedColumnHistogram();
                    break;
            }
            CrateTitle(sourceObject.transform, chartInfo);
            ChartLegend.AttachLegend(sourceObject.transform, chartInfo);
            ChartAxis2D.AttachAxis(sourceObject.transform, chartInfo);
            sourceObject = histogramBase.GetChart(sourceObject, chartInfo, histogramType);
            ChartUtility.GetNode("DrawArea", sourceObject.transform);
            // GraphAndChart is read from the object the builder returned, so that object must
            // carry the component.
            GraphAndChart comp = sourceObject.GetComponent<GraphAndChart>();
            comp.chartInfo = chartInfo;
            CopyDataToChart(chartInfo, comp);
            return sourceObject;
        }
    }
}
