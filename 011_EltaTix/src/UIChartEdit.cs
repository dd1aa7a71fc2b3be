using PriviZo.ThreeDChart;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Data panel of the chart being edited (ChartEditControl.CurrItemChart): one input a table
    /// cell; an edited cell is written to the table and the chart is rebuilt.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/uichartedit.ab")]
    public class UIChartEdit : DlgBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            ItemChart chart = ChartEditControl.Instance.CurrItemChart;
            Transform grid = transform.FindDeepChild("Grid", true);
            Transform prefab = grid.Find("Cell");
            prefab.gameObject.SetActive(false);
            if (chart == null || chart.ChartInfo == null || chart.ChartInfo.table == null)
            {
                return;
            }
            foreach (var row in chart.ChartInfo.table.Rows)
            {
                foreach (var cell in row.RowItems)
                {
                    GameObject go = Instantiate(prefab.gameObject, grid, false);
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
    }
}
