using System.Collections.Generic;
using System.Linq;
using Autofac;
using CalsaVoCommon;
using PriviZo.DataProvider.DataConvert;
using PriviZo.Tests.FlyingText3D;
using PriviZo.ThreeDChart;
using UnityEngine;
using Xunit;

namespace PriviZo.Tests.ThreeDChart
{
    public class ChartItemTests
    {
        // The plug-ins start as the program starts them (the text module reads the font, the module of
        // PriviZoThreeDChartPlugin/ the chart bundle).
        internal static void Start()
        {
            EngineLoop.Reset();
            TextTests.StartTextModule();
        }

        internal static ItemChart Build(ChartType type, int childType, string[,] table, GameObject page, System.Action<ItemDataChart> saved = null)
        {
            // The host's palette, as EltaTix's ChartManager hands it over: solid colours and a gradient.
            ChartTemplateData.SetChartColorList(new List<List<ChartColor>> { new List<ChartColor> {
                new ChartColor { colorType = 1, colorData = "#FF0000FF" }, new ChartColor { colorType = 1, colorData = "#00FF00FF" },
                new ChartColor { colorType = 2, colorData = "g,#0000FFFF,#FFFFFFFF" } } });
            var data = new ItemDataChart();
            data.SetChartInfo(new ChartTemplate(type, table, new string[0], childType));
            saved?.Invoke(data);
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
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                new[,] { { "", "A", "B" }, { "x", "1", "2" }, { "y", "3", "4" } }, page);

            var columns = Columns(item);
            Assert.Equal(4, columns.Length);
            float unit = columns[0].height;
            Assert.True(unit > 0);
            Assert.Equal(new[] { 1f, 2f, 3f, 4f }, columns.Select(c => (float)System.Math.Round(c.height / unit, 3)));
        }

        [Fact]
        public void UnderACommaDecimalLocaleSmallValuesStillFillTheAxis()
        {
            Start();
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var page = new GameObject("page");
                var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                    new[,] { { "", "A" }, { "x", "0,07" } }, page);

                // The axis ends at 0,08, one step above the value.
                Assert.Equal(0.07f / 0.08f, Columns(item)[0].height / item.ChartInfo.DrawAreaHeight, 3);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void APercentageStackedRowOfOnlyNegativesReachesAsFarDownAsAFullRowUp()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.PercentageStackedColumnChart,
                new[,] { { "", "A", "B" }, { "x", "1", "3" }, { "y", "-1", "-3" } }, page);

            var columns = Columns(item);
            Assert.Equal(4, columns.Length);
            // 100% up and 100% down share the draw area's height.
            float half = item.ChartInfo.DrawAreaHeight * 0.5f;
            Assert.Equal(half, columns[0].height + columns[1].height, 3);
            Assert.Equal(-half, columns[2].height + columns[3].height, 3);

            // The chart whose axis is labelled in percent (ChartUtility.IsPercentageStacked) is built too.
            item = Build(ChartType.Histogram, (int)HistogramType.StackedColumnChart,
                new[,] { { "", "A", "B" }, { "x", "1", "3" }, { "y", "-1", "-3" } }, page);
            Assert.Equal(4, Columns(item).Length);
        }
    
        [Fact]
        public void LinePointsRiseWithTheirValues()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Line, (int)LineChartType.NormalLineChart,
                new[,] { { "", "A", "B" }, { "x", "1", "5" }, { "y", "3", "2" }, { "z", "2", "4" } }, page);

            var points = Columns(item);
            Assert.Equal(6, points.Length);
            float[] values = { 1, 5, 3, 2, 2, 4 };
            float unit = (points[1].transform.localPosition.y - points[0].transform.localPosition.y) / 4;
            Assert.True(unit > 0);
            for (int i = 0; i < points.Length; i++)
            {
                Assert.Equal(values[i], points[i].value);
                Assert.Equal((values[i] - 1) * unit, points[i].transform.localPosition.y - points[0].transform.localPosition.y, 3);
            }
            // Points of one row share x; rows step to the right.
            Assert.Equal(points[0].transform.localPosition.x, points[1].transform.localPosition.x, 3);
            Assert.True(points[2].transform.localPosition.x > points[0].transform.localPosition.x);
        }

        [Fact]
        public void PieSectorsTakeTheirShareOfTheCircle()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Pie, (int)PieChartType.NormalPieChartType,
                new[,] { { "", "A" }, { "x", "1" }, { "y", "2" }, { "z", "5" } }, page);

            var sectors = Columns(item);
            Assert.Equal(new[] { 45f, 90f, 225f }, sectors.Select(c => (float)System.Math.Round(c.angle, 3)));
        }

        [Fact]
        public void ACellThatIsNoNumberCountsAsZero()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                new[,] { { "", "A" }, { "x", "2" }, { "y", "abc" }, { "z", "4" } }, page);

            Assert.Equal(new[] { 2f, 0f, 4f }, Columns(item).Select(c => c.value));
            Assert.Equal(0f, Columns(item)[1].height);
            Assert.Equal(2 * Columns(item)[0].height, Columns(item)[2].height, 3);
        }

        [Fact]
        public void AddingAndRemovingRowsRebuildsTheChartAndRecordsEachStep()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Line, (int)LineChartType.NormalLineChart,
                new[,] { { "", "A", "B" }, { "x", "1", "2" }, { "y", "3", "4" } }, page);
            var records = new List<ChartInfo[]>();
            SingletonBase<ChartEvents>.Instance.OnRecord = (before, after) => records.Add(new[] { before, after });
            InEditChart.SetInEditChart(item);
            try
            {
                InEditChart.OnAddLine(0, 1);

                Assert.Equal(new[] { "x", "类别1", "y" }, item.ChartInfo.table.GetRowNames());
                Assert.Equal(6, Columns(item).Length);
                // Only the clicked series keeps a value in the new row.
                Assert.Equal(0f, Columns(item)[2].value);
                Assert.Single(records);
                Assert.Equal(3, records[0][0].table.rowCount);
                Assert.Equal(4, records[0][1].table.rowCount);

                InEditChart.OnDeleteLine(0, 0);

                Assert.Equal(new[] { "类别1", "y" }, item.ChartInfo.table.GetRowNames());
                Assert.Equal(4, Columns(item).Length);
                Assert.Equal(2, records.Count);
            }
            finally
            {
                SingletonBase<ChartEvents>.Instance.OnRecord = null;
                InEditChart.SetInEditChart(null);
            }
        }

        [Fact]
        public void AddingARowToAColumnChartKeepsEachSeriesColour()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                new[,] { { "", "A", "B" }, { "x", "1", "2" }, { "y", "3", "4" } }, page);
            var colours = item.ChartInfo.materials.Select(m => m.color1).ToArray();
            InEditChart.SetInEditChart(item);
            try
            {
                InEditChart.OnAddLine(0, 1);

                Assert.Equal(4, item.ChartInfo.table.rowCount);
                Assert.Equal(colours, item.ChartInfo.materials.Select(m => m.color1));
            }
            finally
            {
                InEditChart.SetInEditChart(null);
            }
        }

        [Fact]
        public void SvgChartsShowTheirShapesAndTheirBase64Image()
        {
            Start();
            string png;
            using (var bitmap = new System.Drawing.Bitmap(3, 2))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                png = System.Convert.ToBase64String(stream.ToArray());
            }
            var data = new ItemDataChart
            {
                // A chart saved as a picture is no live item.
                IsRealItem = false,
                svgContent = "<svg xmlns='http://www.w3.org/2000/svg' width='100' height='50'><rect width='40' height='20'/>"
                    + "<image x='10' y='5' width='3' height='2' href='data:image/png;base64," + png + "'/></svg>"
            };
            var page = new GameObject("page");
            var factory = DependencyInjection.Container.ResolveKeyed<IElementFactory>("ItemChart");
            var item = (ItemChart)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), page);

            Transform parent = item.Root.transform.Find("parent");
            Assert.NotNull(parent.Find("SVGImage").GetComponent<SVGImporter.SVGImage>().vectorGraphics);
            var image = parent.Find("Bitmap").GetComponent<UnityEngine.UI.RawImage>();
            Assert.Equal(3, image.texture.width);
            Assert.Equal(2, image.texture.height);
            Assert.Empty(item.Root.GetComponentsInChildren<DataColumn>(true));

            // A JPEG's data-URI header is a character longer than a PNG's.
            using (var bitmap = new System.Drawing.Bitmap(3, 2))
            using (var stream = new System.IO.MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                data.svgContent = "<svg xmlns='http://www.w3.org/2000/svg' width='100' height='50'><image width='3' height='2' href='data:image/jpeg;base64,"
                    + System.Convert.ToBase64String(stream.ToArray()) + "'/></svg>";
            }
            item = (ItemChart)factory.Create(DataConvertUtility.ConvertInstanceToJsonString(data), page);
            Assert.Equal(3, item.Root.transform.Find("parent/Bitmap").GetComponent<UnityEngine.UI.RawImage>().texture.width);
        }

        [Fact]
        public void AChartSavedAsAnImageShowsItsPictureAtItsSize()
        {
            Start();
            string png = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "chart-" + System.Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new System.Drawing.Bitmap(60, 40))
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube, new[,] { { "", "A" }, { "x", "1" } }, page, data =>
            {
                data.IsImage = true;
                data.ResFile = png;
                data.ChartInfo.itemWidth = 30;
                data.ChartInfo.itemHeight = 20;
            });

            var rect = item.Root.GetComponent<RectTransform>();
            Assert.Equal(new Vector2(30, 20), rect.sizeDelta);
            Assert.Equal(new Vector3(30, 20, 1), item.Root.GetComponent<BoxCollider>().size);
            // The picture is cut to 1.4 times the item's width (30 x 1.4 = 42 of its 60 pixels).
            Assert.Equal(42, item.Root.GetComponent<UnityEngine.UI.RawImage>().texture.width);
            // A picture is no live chart.
            Assert.Null(item.Root.GetComponentInChildren<GraphAndChart>());
        }

        [Fact]
        public void DraggingAColumnsHandleSetsItsValueRebuildsAndRecordsOneStep()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                new[,] { { "", "A", "B" }, { "x", "1", "2" }, { "y", "3", "4" } }, page);
            var records = new List<ChartInfo[]>();
            SingletonBase<ChartEvents>.Instance.OnRecord = (before, after) => records.Add(new[] { before, after });
            try
            {
                Columns(item)[1].OnMouseDownColumn();
                // The handle is the bundle's prefab, arrows and all (the module of
                // PriviZoThreeDChartPlugin/ read chart3d.ab).
                GameObject handle = SingletonBase<ChartConfig>.Instance.ControlObject;
                Assert.NotNull(handle.GetComponent<ChartControlObject>());
                var control = handle.GetComponent<ChartControl>();
                Assert.Equal(2f, control.value);

                control.value = 6;
                control.OnMouseUpControl();

                Assert.Equal("6", item.ChartInfo.table.GetTableCell(1, 2).Value);
                var columns = Columns(item);
                Assert.Equal(6 * columns[0].height, columns[1].height, 3);
                Assert.Single(records);
                Assert.Equal(new[] { 1f, 2f, 3f, 4f }, Flat(records[0][0]));
                Assert.Equal(new[] { 1f, 6f, 3f, 4f }, Flat(records[0][1]));
            }
            finally
            {
                SingletonBase<ChartEvents>.Instance.OnRecord = null;
            }
        }

        private static float[] Flat(ChartInfo info)
        {
            return info.table.GetTableValues().Cast<float>().ToArray();
        }

        [Fact]
        public void AClickOnAColumnOfTheSelectedChartSelectsThatColumn()
        {
            Start();
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 0, -1000);
            var page = new GameObject("page");
            var item = Build(ChartType.Histogram, (int)HistogramType.ClusterGraphCube,
                new[,] { { "", "A", "B" }, { "x", "1", "2" }, { "y", "3", "4" } }, page);
            int focus = 0;
            SingletonBase<ChartEvents>.Instance.OnPushFocusChartDataColumn = () => focus++;
            try
            {
                // The host selects the chart; its edit component joins the item.
                item.Root.GetComponentInChildren<GraphAndChart>().OnSelectItem(item);
                var edit = item.Root.GetComponent<ChartIntelligentEdit>();
                Assert.Same(item, edit.itemChart);
                EngineLoop.Frame();

                Input.mousePosition = camera.GetComponent<Camera>().WorldToScreenPoint(Columns(item)[2].transform.position);
                Input.SetMouseButton(0, true);
                EngineLoop.Frame();

                Assert.True(edit.isSelectedDataColumn);
                Assert.Equal(1, focus);
                var control = SingletonBase<ChartConfig>.Instance.ControlObject.GetComponent<ChartControl>();
                Assert.Equal(3f, control.value);
                Assert.Equal(1, control.rowIndex);
            }
            finally
            {
                SingletonBase<ChartEvents>.Instance.OnPushFocusChartDataColumn = null;
                Input.SetMouseButton(0, false);
                Input.BeginFrame();
            }
        }

        [Fact]
        public void ThePieTakesNoSecondSeriesAndTheLastRowStays()
        {
            Start();
            var page = new GameObject("page");
            var item = Build(ChartType.Pie, (int)PieChartType.NormalPieChartType,
                new[,] { { "", "A" }, { "x", "1" }, { "y", "3" } }, page);
            int records = 0;
            SingletonBase<ChartEvents>.Instance.OnRecord = (before, after) => records++;
            InEditChart.SetInEditChart(item);
            try
            {
                InEditChart.OnAddHistogram(0, 0);
                Assert.Equal(2, item.ChartInfo.table.columnCount);

                InEditChart.OnDeletePie(0, 0);
                InEditChart.OnDeletePie(0, 0);

                Assert.Equal(new[] { "y" }, item.ChartInfo.table.GetRowNames());
                Assert.Equal(new[] { 360f }, Columns(item).Select(c => c.angle));
                Assert.Equal(1, records);
            }
            finally
            {
                SingletonBase<ChartEvents>.Instance.OnRecord = null;
                InEditChart.SetInEditChart(null);
            }
        }
}
}
