using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using PriviZo.DataProvider.BaseData;
using SylaTec;
using EltaTix;
using GalroRo;
using PriviZo.PPTPage;
using PriviZo.ThreeDChart;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Editor
{
    public class ChartEditTests
    {
        // The main window's bar of the type (dlgmain.ab's bars, and the format bar's child bars).
        internal static MonoBehaviour Bar(string type)
        {
            return UIManager.Instance.GetExistDlg<DlgMain>().GetComponentsInChildren<MenuBarBase>(true).First(b => b.GetType() == EditorType(type));
        }

        // The insert tab's bar, shown as the tab's click shows it.
        internal static MonoBehaviour InsertBar()
        {
            UIManager.Instance.GetExistDlg<DlgMain>().transform.Find("ToggleMenuPanel/InsertToggle").GetComponent<Toggle>().isOn = true;
            EngineLoop.Frame();
            return Bar("InsertMenuBar");
        }

        private static string Colour(Color32 c)
        {
            return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
        }

        // Inserts the first template of the chart panel's tab, then edits the chart: a value in the data
        // panel, a series from its button, and the template from the chart bar's second tile.
        private static void InsertAndEdit(string tab)
        {
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            Click(InsertBar(), "InsertPanel/Top/Insert3DChart/BtnInsert3DChart");
            var panel = UIManager.Instance.GetExistDlg<UIInsertChartPanel>();
            Click(panel.transform.Find(tab));
            Transform[] tiles = panel.transform.Find("ItemGroup").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Set(tab + "tiles", tiles.Length);
            Click(tiles[0].Find("InsertBtn"));

            var chart = (ItemChart)page.ListItems.Last();
            ChartInfo info = chart.ChartInfo;
            var results = new List<string>
            {
                info.chartType + " " + info.childChartIndex,
                string.Join(",", info.materials.Select(m => Colour(m.color1))),
                (UIManager.Instance.GetExistDlg<UIInsertChartPanel>() == null).ToString(),
            };
            // Selected as the user's click on it selects it.
            DependencyInjection.Container.Resolve<ItemSelection>().Select(new List<BaseInstance> { chart });
            EngineLoop.Frame();
            var edit = UIManager.Instance.GetExistDlg<UIChartEdit>();
            InputField cell = edit.transform.Find("Grid/1_1").GetComponent<InputField>();
            cell.text = "9";
            cell.onEndEdit.Invoke("9");
            Click(edit.transform.Find("BtnAddSeries"));
            Click(edit.transform.Find("BtnAddRow"));
            MonoBehaviour chartBar = Bar("ChartMenuBar");
            Transform[] styles = chartBar.transform.Find("StyleGroup").Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
            Click(styles[1]);
            info = chart.ChartInfo;
            results.Add(info.table.GetTableCell(1, 1).Value);
            results.Add(info.table.rowCount + "x" + info.table.columnCount + " " + edit.transform.Find("Grid").Cast<Transform>().Count(t => t.gameObject.activeSelf));
            results.Add(info.childChartIndex + " " + string.Join(",", info.materials.Select(m => Colour(m.color1))));
            Set(tab, results.ToArray());
        }

        private static void InsertAndEditCharts()
        {
            InsertAndEdit("BtnHistogram");
            InsertAndEdit("BtnLine");
            InsertAndEdit("BtnPie");
            Set("log", string.Join("\n", Log.Where(l => l.Contains("Exception"))));
        }

        [Fact]
        public void ColumnLineAndPieChartsAreInsertedFromTheChartPanelAndEditedThroughTheirPanelAndBar()
        {
            Run(InsertAndEditCharts, domain =>
            {
                // Two templates a type; a new chart has its template's type and palette colours (ChartTemplate.json,
                // ChartColor.json), and the panel closes.
                Assert.Equal("", (string)domain.GetData("log"));
                Assert.Equal(2, (int)domain.GetData("BtnHistogramtiles"));
                Assert.Equal(new[] { "Histogram 2", "2F6FD6,F28C28,7F7F7F", "True", "9", "6x5 30", "3 3BAA4A,8A4FC8,D63A3A,D63A3A" }, (string[])domain.GetData("BtnHistogram"));
                Assert.Equal(new[] { "Line 1", "2F6FD6,F28C28,7F7F7F", "True", "9", "6x5 30", "0 D63A3A,3BAA4A,8A4FC8,D63A3A" }, (string[])domain.GetData("BtnLine"));
                // A pie takes no second series, only a slice.
                Assert.Equal(new[] { "Pie 0", "2F6FD6,F28C28,3BAA4A,D63A3A", "True", "9", "6x2 12", "1 8A4FC8,7F7F7F,F28C28,2F6FD6,8A4FC8" }, (string[])domain.GetData("BtnPie"));
            });
        }
    }
}
