using System.Collections.Generic;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Tests.Plugins;
using PriviZo.ThreeDChart;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.ThreeDChart
{
    public class ChartItemTests
    {
        internal static ItemChart Build(ChartType type, int childType, string[,] table, GameObject page)
        {
            Assert.NotNull(ModuleLoaderTests.Started);
            // The host's palette, as EltaTix's ChartManager hands it over: solid colours and a gradient.
            ChartTemplateData.SetChartColorList(new List<List<ChartColor>> { new List<ChartColor> {
                new ChartColor { colorType = 1, colorData = "#FF0000FF" }, new ChartColor { colorType = 1, colorData = "#00FF00FF" },
                new ChartColor { colorType = 2, colorData = "g,#0000FFFF,#FFFFFFFF" } } });
            var data = new ItemDataChart();
            data.SetChartInfo(new ChartTemplate(type, table, new string[0], childType));
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemChart");
            return (ItemChart)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), page);
        }

        internal static DataColumn[] Columns(ItemChart item)
        {
            return item.Root.GetComponentsInChildren<DataColumn>(true)
                .OrderBy(c => c.rowIndex).ThenBy(c => c.columnIndex).ToArray();
        }

        [Fact]
        public void HistogramColumnsStandAsHighAsTheirValues()
        {
            EngineLoop.Reset();
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                new[,] { { "", "A", "B" }, { "x", "1", "2" }, { "y", "3", "4" } }, page);

            var columns = Columns(item);
            Assert.Equal(4, columns.Length);
            float unit = columns[0].height;
            Assert.True(unit > 0);
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, columns.Select(c => (float)System.Math.Round(c.height / unit, 3)));
        }
    }
}
