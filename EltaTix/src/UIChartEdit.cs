using System.Collections.Generic;
using PriviZo.Statistic;
using PriviZo.ThreeDChart;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Data panel of the chart being edited (ChartEditControl.CurrItemChart): one input a table
    /// cell; an edited cell is written to the table and the chart is rebuilt. Its buttons add a
    /// series (a table column) or a category (a table row) after the last one.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/uichartedit.ab")]
    public class UIChartEdit : DlgBase
    {
        private Transform _grid;
        private Transform _prefab;

        protected override void OnEnter()
        {
            base.OnEnter();
            _grid = transform.FindDeepChild("Grid", true);
            _prefab = _grid.Find("Cell");
            _prefab.gameObject.SetActive(false);
            transform.FindDeepChildComponent<Button>("BtnAddSeries", true).onClick.AddListener(OnBtnAddSeriesClick);
            transform.FindDeepChildComponent<Button>("BtnAddRow", true).onClick.AddListener(OnBtnAddRowClick);
            // The chart calls SetChartData when its table changes shape or another chart is edited,
            // and with null when it leaves editing.
            SingletonBase<ChartEvents>.Instance.SetChartData += OnSetChartData;
            Refresh(ChartEditControl.Instance.CurrItemChart);
        }

        protected override void OnExit()
        {
            SingletonBase<ChartEvents>.Instance.SetChartData -= OnSetChartData;
            base.OnExit();
        }

        /// <summary>
        /// The chart leaving editing hides the panel (GraphAndChart's hideChartPanel); the chart
        /// taken into editing shows it again.
        /// </summary>
        private void OnSetChartData(ItemChart chart)
        {
            UIManager.Instance.ShowDlg(this, chart != null);
            Refresh(chart);
        }

        private void Refresh(ItemChart chart)
        {
            for (int i = _grid.childCount - 1; i >= 0; i--)
            {
                if (_grid.GetChild(i) != _prefab)
                {
                    Destroy(_grid.GetChild(i).gameObject);
                }
            }
            if (chart == null || chart.ChartInfo == null || chart.ChartInfo.table == null)
            {
                return;
            }
            foreach (var row in chart.ChartInfo.table.Rows)
            {
                foreach (var cell in row.RowItems)
                {
                    GameObject go = Instantiate(_prefab.gameObject, _grid, false);
                    go.SetActive(true);
                    go.name = cell.RowIndex + "_" + cell.ColumnIndex;
                    InputField input = go.GetComponent<InputField>();
                    input.text = cell.Value;
                    var edited = cell;
                    input.onEndEdit.AddListener(value =>
                    {
                        edited.Value = value;
                        chart.UpdateChart();
                    });
                }
            }
        }

        private void OnBtnAddSeriesClick()
        {
            ChartInfo info = InEditChart.chartInfo;
            if (info != null)
            {
                // Indices are of the chart, one less than the table's: a new series after the last.
                InEditChart.OnAddHistogram(0, info.table.columnCount - 2);
            }
        }

        private void OnBtnAddRowClick()
        {
            ChartInfo info = InEditChart.chartInfo;
            if (info != null)
            {
                InEditChart.OnAddLine(info.table.rowCount - 2, 0);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_ChartEditMenu_AddRow]);
            }
        }
    }
}
