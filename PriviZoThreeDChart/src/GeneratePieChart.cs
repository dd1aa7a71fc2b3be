/*
 * Builds a pie chart object by reusing oldChart or creating one with GraphAndChart, then attaching
 * a title and legend. A pie builder chosen by chartInfo.childChartIndex fills the object, and
 * chartInfo is stored on the result's GraphAndChart.
 */
using PriviZo.DataProvider;
using UnityEngine;
using UnityEngine.UI;

namespace PriviZo.ThreeDChart
{
    public class GeneratePieChart : GenerateChartBase
    {
        public override GameObject GetChart(GameObject oldChart, ChartInfo chartInfo)
        {
            GameObject sourceObject = oldChart;
            if (sourceObject == null)
            {
                sourceObject = new GameObject("PieChart", typeof(GraphAndChart));
            }
            CrateTitle(sourceObject.transform, chartInfo);
            ChartLegend.AttachLegend(sourceObject.transform, chartInfo);
            PieChartBase pieChartBase = null;
            PieChartType pieChartType = (PieChartType)chartInfo.childChartIndex;
            // Only PaddingPieChartType selects PaddingPieChart; NormalPieChartType and any other
            // value fall to NormalPieChart. Unlike the histogram, no axis is attached.
            switch (pieChartType)
            {
                case PieChartType.PaddingPieChartType:
                    pieChartBase = new PaddingPieChart();
                    break;
                case PieChartType.NormalPieChartType:
                default:
                    pieChartBase = new NormalPieChart();
                    break;
            }
            sourceObject = pieChartBase.GetChart(sourceObject, chartInfo, pieChartType);
            GraphAndChart comp = sourceObject.GetComponent<GraphAndChart>();
            comp.chartInfo = chartInfo;
            CopyDataToChart(chartInfo, comp);
            return sourceObject;
        }
    }
}
