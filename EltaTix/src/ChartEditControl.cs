using System.Collections.Generic;
using System.IO;
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.ThreeDChart;
using SylaTec;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// The editor's control of the chart being edited: where the chart settings and UI assets are,
    /// and changing the chart's template (colours and type) while its data stay, for real or as a
    /// preview that can be reverted. A chart selected alone is the one edited.
    /// </summary>
    public class ChartEditControl
    {
        private static readonly ChartEditControl _instance = new ChartEditControl();

        public static ChartEditControl Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The chart colours, relative to StreamingAssets.
        /// </summary>
        public string ChartColorPath
        {
            get { return "ThirdPlugins/3DChart/ChartColor.json"; }
        }

        /// <summary>
        /// The chart templates ("Histogram", "Line", "Pie"), relative to StreamingAssets.
        /// </summary>
        public string ChartTemplatePath
        {
            get { return "ThirdPlugins/3DChart/ChartTemplate.json"; }
        }

        /// <summary>
        /// The bundle of the chart editing UI (colour items, template thumbnails).
        /// </summary>
        public string ABPath { get; private set; }

        /// <summary>
        /// The chart picked for editing, null when none is.
        /// </summary>
        public ItemChart CurrItemChart
        {
            get { return InEditChart.itemChart; }
        }

        private ItemChart _previewChart;
        private ChartInfo _previewOrigin;

        public void Init()
        {
            ABPath = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/chartedit.ab");
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChanged;
        }

        public void Release()
        {
            DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged -= OnSelectedItemsChanged;
            RevertPreview();
        }

        /// <summary>
        /// The chart's own GraphAndChart takes it into editing (InEditChart), after the chart
        /// edited before has left it.
        /// </summary>
        private void OnSelectedItemsChanged(List<BaseInstance> items)
        {
            ItemChart selected = items != null && items.Count == 1 ? items[0] as ItemChart : null;
            ItemChart current = CurrItemChart;
            if (selected == current)
            {
                return;
            }
            if (current != null && current.Root != null)
            {
                RevertPreview();
                current.Root.GetComponentInChildren<GraphAndChart>()?.ExitEditChart();
            }
            if (selected != null && selected.Root != null)
            {
                selected.Root.GetComponentInChildren<GraphAndChart>()?.OnSelectItem(selected);
            }
        }

        /// <summary>
        /// Gives the current chart the template's type and materials over its own data. mode 1 is
        /// a preview that RevertPreview undoes; mode 0 is the change itself and ends any preview.
        /// </summary>
        public void ChangeChartTemplate(ChartTemplate template, int mode)
        {
            ItemChart chart = CurrItemChart;
            if (chart == null || template == null)
            {
                return;
            }
            if (mode == 1)
            {
                if (_previewChart != chart)
                {
                    RevertPreview();
                    _previewChart = chart;
                    _previewOrigin = chart.ChartInfo;
                }
            }
            else if (_previewChart == chart)
            {
                // The change starts from the chart as it was, not from the preview.
                chart.ChartInfo = _previewOrigin;
                _previewChart = null;
                _previewOrigin = null;
            }
            chart.ChartInfo = WithTemplate(chart.ChartInfo, template);
            Rebuild(chart);
        }

        /// <summary>
        /// Previews the template on the current chart, as ChangeChartTemplate with mode 1.
        /// </summary>
        public void ShowChartPreview(ChartTemplate template)
        {
            ChangeChartTemplate(template, 1);
        }

        public void HiddenChartPreview()
        {
            RevertPreview();
        }

        /// <summary>
        /// Puts the previewed chart back as it was; nothing happens without a preview.
        /// </summary>
        public void RevertPreview()
        {
            if (_previewChart != null)
            {
                _previewChart.ChartInfo = _previewOrigin;
                Rebuild(_previewChart);
            }
            _previewChart = null;
            _previewOrigin = null;
        }

        /// <summary>
        /// Builds the chart's model anew: the parts of one template's model (a column's cube, say)
        /// are not those of another's. The new model is the one edited.
        /// </summary>
        private static void Rebuild(ItemChart chart)
        {
            if (chart.Root == null)
            {
                return;
            }
            GraphAndChart graph = chart.Root.GetComponentInChildren<GraphAndChart>();
            if (graph != null)
            {
                Object.DestroyImmediate(graph.gameObject);
            }
            chart.UpdateChart();
            if (chart == InEditChart.itemChart)
            {
                chart.Root.GetComponentInChildren<GraphAndChart>().OnSelectItem(chart);
            }
        }

        /// <summary>
        /// A new chart info from the template whose table is the chart's own cells.
        /// </summary>
        private static ChartInfo WithTemplate(ChartInfo current, ChartTemplate template)
        {
            ChartTable table = current.table;
            var data = new string[table.rowCount, table.columnCount];
            for (int i = 0; i < table.rowCount && i < table.Rows.Count; i++)
            {
                var cells = table.Rows[i].RowItems;
                for (int j = 0; j < table.columnCount && j < cells.Count; j++)
                {
                    data[i, j] = cells[j].Value;
                }
            }
            var info = new ChartInfo();
            info.width = current.width;
            info.height = current.height;
            info.SetChartInfo(new ChartTemplate(template.chartType, data, template.chartMaterial, template.chartId));
            info.chartTitle = current.chartTitle;
            return info;
        }
    }
}
