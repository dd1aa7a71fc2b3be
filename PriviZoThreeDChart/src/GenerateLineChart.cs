/*
 * Builds or refreshes a line chart by reusing the given root or creating one with GraphAndChart,
 * attaching title, legend and axes, then passing the root to a builder chosen from
 * chartInfo.childChartIndex. The object that builder returns gets chartInfo and the copied data,
 * and is what the caller receives.
 */
using PriviZo.DataProvider;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ThreeDChart
{
    public class GenerateLineChart : GenerateChartBase
    {
        /// <summary>
        /// Like the column chart, except that any unknown childChartIndex falls back to
        /// NormalLineChart, so a builder is always chosen.
        /// </summary>
        public override GameObject GetChart(GameObject oldChart, ChartInfo chartInfo)
        {
            GameObject sourceObject = oldChart;
            if (sourceObject == null)
            {
                sourceObject = new GameObject("LineChart", typeof(GraphAndChart));
            }
            CrateTitle(sourceObject.transform, chartInfo);
            ChartLegend.AttachLegend(sourceObject.transform, chartInfo);
            // Axes are attached before the builder runs on the same root.
            ChartAxis2D.AttachAxis(sourceObject.transform, chartInfo);
            LineChartBase lineChartBase = null;
            // The index is cast with no range check, so any value outside the named cases reaches
            // the default branch.
            LineChartType lineChartType = (LineChartType)chartInfo.childChartIndex;
            switch (lineChartType)
            {
                case LineChartType.LineChart3D:
                    lineChartBase = new LineChart3D();
                    break;
                case LineChartType.StackLineChart:
                    lineChartBase = new StackLineChart();
                    break;
                case LineChartType.NormalLineChart:
                default:
                    lineChartBase = new NormalLineChart();
                    break;
            }
            // Later steps use the returned object, which need not be the root passed in.
            sourceObject = lineChartBase.GetChart(sourceObject, chartInfo, lineChartType);
            GraphAndChart comp = sourceObject.GetComponent<GraphAndChart>();
            // chartInfo is stored on the component before CopyDataToChart runs.
            comp.chartInfo = chartInfo;
            CopyDataToChart(chartInfo, comp);
            return sourceObject;
        }
    }
}
