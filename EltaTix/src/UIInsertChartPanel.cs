using System.Collections.Generic;
using PriviZo.ThreeDChart;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Chart insert panel: a tab a chart type, a tile a template of that type; a tile's insert
    /// button puts the chart on the current page (UIChartTemplateItem).
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/uiinsertchartpanel.ab")]
    public class UIInsertChartPanel : DlgBase
    {
        private Transform _group;
        private Transform _prefab;

        protected override void OnEnter()
        {
            base.OnEnter();
            IsAutoClose = true;
            _group = transform.FindDeepChild("ItemGroup", true);
            _prefab = _group.Find("TemplateItem");
            _prefab.gameObject.SetActive(false);
            transform.FindDeepChildComponent<Button>("BtnHistogram", true).onClick.AddListener(() => ChartManager.Instance.LoadChartTemplate(ChartType.Histogram));
            transform.FindDeepChildComponent<Button>("BtnLine", true).onClick.AddListener(() => ChartManager.Instance.LoadChartTemplate(ChartType.Line));
            transform.FindDeepChildComponent<Button>("BtnPie", true).onClick.AddListener(() => ChartManager.Instance.LoadChartTemplate(ChartType.Pie));
            ChartManager.Instance.LoadChartTemplateCallBack += OnLoadChartTemplate;
            ChartManager.Instance.LoadChartTemplate(ChartType.Histogram);
        }

        protected override void OnExit()
        {
            ChartManager.Instance.LoadChartTemplateCallBack -= OnLoadChartTemplate;
            base.OnExit();
        }

        private void OnLoadChartTemplate(List<ChartTemplate> templateList, ChartType type)
        {
            for (int i = _group.childCount - 1; i >= 0; i--)
            {
                if (_group.GetChild(i) != _prefab)
                {
                    Destroy(_group.GetChild(i).gameObject);
                }
            }
            foreach (ChartTemplate template in templateList)
            {
                GameObject go = Instantiate(_prefab.gameObject, _group, false);
                go.SetActive(true);
                UIChartTemplateItem item = go.AddComponent<UIChartTemplateItem>();
                item.InitInsertPanelItem(this);
                item.SetItem(template);
            }
        }
    }
}
