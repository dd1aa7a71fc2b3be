using System.Collections.Generic;
using PriviZo.ThreeDChart;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 图表格式菜单条: the templates of the edited chart's type, each a tile that changes the
    /// chart's template (UIChartTemplateItem), and the button opening the chart's data panel.
    /// </summary>
    internal sealed class ChartMenuBar : ItemFormatMenuBar
    {
        private Transform _styleGroup;
        private GameObject _styleItemPrefab;
        private ChartType _shownType = ChartType.None;

        protected override void OnInitialise()
        {
            base.OnInitialise();
            _styleGroup = transform.FindDeepChild("StyleGroup", true);
            _styleItemPrefab = _styleGroup.Find("StyleItem").gameObject;
            _styleItemPrefab.SetActive(false);
            BindButton("BtnEditData", OnBtnEditDataClick);
        }

        /// <summary>
        /// The tiles are made again only when the edited chart is of another type.
        /// </summary>
        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            ItemChart chart = ChartEditControl.Instance.CurrItemChart;
            List<ChartTemplate> templates;
            if (chart == null || chart.ChartInfo.chartType == _shownType
                || !ChartManager.Instance.ChartTypeData.TryGetValue(chart.ChartInfo.chartType, out templates))
            {
                return;
            }
            _shownType = chart.ChartInfo.chartType;
            for (int i = _styleGroup.childCount - 1; i >= 0; i--)
            {
                if (_styleGroup.GetChild(i).gameObject != _styleItemPrefab)
                {
                    Destroy(_styleGroup.GetChild(i).gameObject);
                }
            }
            foreach (ChartTemplate template in templates)
            {
                // The clone's name, "StyleItem(Clone)", makes the tile itself the change button.
                GameObject go = Instantiate(_styleItemPrefab, _styleGroup, false);
                go.SetActive(true);
                go.AddComponent<UIChartTemplateItem>().SetItem(template);
            }
        }

        private void OnBtnEditDataClick()
        {
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            if (dlgMain != null && ModuleUIManager.Instance.IsItemActive("UIChartEdit"))
            {
                dlgMain.ShowInRightContainer(UIManager.Instance.Open<UIChartEdit>());
            }
        }
    }
}
