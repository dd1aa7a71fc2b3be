/*
 * Drives one chart template tile in the insert and change-template UI. Awake wires whichever named
 * child buttons exist, and SetItem stores the template and shows its thumbnail. Insert adds a new
 * 400×300×10 chart to the current page and closes the insert panel. Change replaces the template
 * of the chart ChartEditControl is editing. Hover handlers share _previewTask and _isPreviewOpen:
 * hovering the template image shows a preview after a delay, while hovering the change button
 * applies the template in preview mode until HiddenChartPreview reverts it.
 */
using System.Collections;
using PriviZo.DataProvider.BaseData;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using PriviZo.Statistic;
using PriviZo.ThreeDChart;
using ndGLTF2;
using System.Collections.Generic;
using LordeMex;
using GalroRo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    public class UIChartTemplateItem : MonoBehaviour
    { 

        private RawImage _image;
        private Button _insertBtn;
        private Button _changeTemplateBtn;
        private ButtonAdvanced _previewBtn;
        private ButtonAdvanced _previewBgBtn;
        private ChartTemplate _template = null;
        /// <summary>
        /// True while a change preview is applied to the current chart; HiddenChartPreview reverts
        /// the chart only in that case.
        /// </summary>
        private bool _isPreviewOpen = false;
        
        /// <summary>
        /// Either the ChangeTemplateBgBtn child or, for StyleItem clones, this object's own
        /// ButtonAdvanced; null if neither exists.
        /// </summary>
        public ButtonAdvanced ChangeTemplateBgBtn => _changeTemplateBgBtn;

        private UIInsertChartPanel _insertChartPanel;
        /// <summary>
        /// Pending delayed preview from ShowCreateChartPreview; it is stopped on insert, on hide
        /// and before a new one starts.
        /// </summary>
        private Task _previewTask;
        Text textInsert, textChange, textPreview;
        private ButtonAdvanced _changeTemplateBgBtn;

        private void Awake()
        {
            _image = GetComponentInChildren<RawImage>();
            
            // Every child button is optional; a missing one leaves its field and label null and
            // gets no listeners.
            var insertBtnObj = AppUtility.FindDeepChild(this.gameObject, "InsertBtn");
            if (insertBtnObj)
            {
                _insertBtn = insertBtnObj.GetComponent<Button>();
                _insertBtn.onClick.AddListener(OnInsertBtnClick);
                textInsert = _insertBtn.GetComponentInChildren<Text>();
            }

            var changeBtnObj = AppUtility.FindDeepChild(this.gameObject, "ChangeBtn");
            if (changeBtnObj)
            {
                _changeTemplateBtn = changeBtnObj.GetComponent<Button>();
                _changeTemplateBtn.onClick.AddListener(OnChangeTemplateBtnClick);
                textChange = changeBtnObj.GetComponentInChildren<Text>();
            }

            var previewBtnObj = AppUtility.FindDeepChild(this.gameObject, "PreviewBtn");
            if (previewBtnObj)
            {
                _previewBtn = previewBtnObj.GetComponent<ButtonAdvanced>();
                _previewBtn.onClick.AddListener(OnClickChangeChartPriew);
                textPreview = _previewBtn.GetComponentInChildren<Text>();
                // Leaving the preview button undoes the preview that a click on it applied.
                _previewBtn.onPointerExit.AddListener((a) =>
                {
                    HiddenChartPreview();
                });

            }
            
            var chartTemplateBgBtnObj = AppUtility.FindDeepChild(this.gameObject, "ChartTemplateImg");
            if (chartTemplateBgBtnObj)
            {
                _previewBgBtn = chartTemplateBgBtnObj.GetComponent<ButtonAdvanced>();
                _previewBgBtn.onPointerEnter.AddListener(ShowCreateChartPreview);
                _previewBgBtn.onPointerExit.AddListener(HiddenChartPreview);
            }
            
            var changeChartTemplateBgBtnObj = AppUtility.FindDeepChild(gameObject, "ChangeTemplateBgBtn");
            if (changeChartTemplateBgBtnObj)
            {
                _changeTemplateBgBtn = changeChartTemplateBgBtnObj.GetComponent<ButtonAdvanced>();
                _changeTemplateBgBtn.onPointerEnter.AddListener((a) =>
                {
                    ShowChangeChartPreview();
                });
                _changeTemplateBgBtn.onPointerExit.AddListener(HiddenChartPreview);
            }

            // An instantiated StyleItem prefab gets this name from Unity; such an item acts as its
            // own change button, where hover previews and click applies, replacing any button
            // found above.
            if (this.gameObject.name == "StyleItem(Clone)")
            {
                _changeTemplateBgBtn = gameObject.GetComponent<ButtonAdvanced>();
                _changeTemplateBgBtn.onPointerEnter.AddListener((a) =>
                {
                    ShowChangeChartPreview();
                });
                _changeTemplateBgBtn.onClick.AddListener(OnChangeTemplateBtnClick);
                _changeTemplateBgBtn.onPointerExit.AddListener(HiddenChartPreview);
            }
        }

        public void InitInsertPanelItem(UIInsertChartPanel insertChartPanel)
        {
            _insertChartPanel = insertChartPanel;
        }

        /// <summary>
        /// Handlers read _template, so this must run before any click or hover. The coroutine needs
        /// an active GameObject.
        /// </summary>
        public void SetItem(ChartTemplate template)
        {
            _template = template;
            StartCoroutine(SetImage(template.thumbPath));
        }

        private IEnumerator SetImage(string path)
        {
            // The texture loads at once, so the thumbnail is set before the coroutine's single
            // yield.
            var tex = LordeMex.LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Texture2D>(ChartEditControl.Instance.ABPath, path);
            _image.texture = tex;
            yield return null;
        }

        private void OnInsertBtnClick()
        {
            // Stopping the delayed preview first keeps it from appearing after the panel has
            // closed.
            if (_previewTask != null)
            {
                _previewTask.Stop();
            }
            HiddenChartPreview();
            InsertChart();
            UIManager.Instance.Close<UIInsertChartPanel>();

            // Statistics are recorded only when a template is set, with the label from
            // ConvertChartType.
            if (_template != null)
            {
                var programDef = new Dictionary<string, string>();
                var chartType = ConvertChartType((int)_template.chartType); // Convert the chart type to string
                programDef.Add("ChartType", chartType.ToString());
                StatisticManager.Instance.StatisticEventMap(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.InsertMenu_InsertChart], programDef);
            }
        }

        private void InsertChart()
        {
            var itemData = new ItemDataChart();
            itemData.SetChartInfo(_template);
            // New charts get a fixed size: 400 wide, 300 high, 10 deep.
            itemData.Width = 400f;
            itemData.Height = 300f;
            itemData.Depth = 10f;
            var itemChart = new ItemChart(itemData);
            itemChart.IsImage = false;
            FileManager.Instance.AddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, itemChart, null);
            // The same item, file and page are also passed to the ArtificialOperationItem resolved
            // from the Autofac container.
            Autofac.ResolutionExtensions.Resolve<ArtificialOperationItem>(Autofac.DependencyInjection.Container)
                .OnAddItem(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPage, itemChart);

            var dlg_main = UIManager.Instance.GetExistDlg<DlgMain>();
            // The chart edit panel and the chart menu bar are each opened only if their module
            // item is active.
            if (ModuleUIManager.Instance.IsItemActive("UIChartEdit"))
            {
                var chartEdit = UIManager.Instance.Open<UIChartEdit>();
                dlg_main.ShowInRightContainer(chartEdit);
            }

            if (ModuleUIManager.Instance.IsItemActive("ChartMenuBar"))
            {
                var formatMenuBar = dlg_main?.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                formatMenuBar?.ShowChildMenuBar<ChartMenuBar>();
            }
        }

        private void OnChangeTemplateBtnClick()
        {
            // With no chart being edited, the click does nothing.
            if (ChartEditControl.Instance.CurrItemChart != null)
            {
                var chartInfo = ChartEditControl.Instance.CurrItemChart.ChartInfo;
                // 当前图表不是饼图，要切换的图表模版是饼图，且当前图表的数据列数大于2
                if (_template.chartType == ChartType.ChartPie && chartInfo.chartType != ChartType.ChartPie && chartInfo.table.columnCount > 2)
                {
                    // The localized message holds literal "\n" sequences, which are turned into
                    // real line breaks here.
                    DlgAlertBox.Show(DlgAlertBox.AlertType.Yes, MultiLanguageDef.COMMON_NOTIFY, MultiLanguageDef.CHART_SWITCH_TYPE.Replace("\\n", "\n"), null, null, null);
                }
                else
                {
                    // Clearing the flag before applying keeps the later pointer-exit hide from
                    // reverting the confirmed change.
                    _isPreviewOpen = false;
                
                    // The confirmed change passes 0; the hover preview in ShowChangeChartPreview
                    // passes 1.
                    ChartEditControl.Instance.ChangeChartTemplate(_template, 0);
                    
                    if (_template != null)
                    {
                        var programDef = new Dictionary<string, string>();
                        var chartType = ConvertChartType((int)_template.chartType); // Convert the chart type to string
                        programDef.Add("ChartType", chartType.ToString());
                        StatisticManager.Instance.StatisticEventMap(
                            StatisticEventImpl.Instance.statisticData[StatisticEventType
                                .InsertMenu_ChartEditMenu_ChangeTemplateType], programDef);
                    }
                }
            }
            else
            {
                
            }
        }

        /// <summary>
        /// Clicking applies the change preview and logs a statistic; leaving the button reverts it.
        /// </summary>
        private void OnClickChangeChartPriew()
        {
                    
            ShowChangeChartPreview();
            if (_template != null)
            {
                var programDef = new Dictionary<string, string>();
                var chartType = ConvertChartType((int)_template.chartType); // Convert the chart type to string
                programDef.Add("ChartType", chartType.ToString());
                StatisticManager.Instance.StatisticEventMap(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType
                        .InsertMenu_ChartEditMenu_PreviewTemplate], programDef);
            }
        }

        private void ShowChangeChartPreview()
        {        
            // Any earlier preview is hidden, and reverted if open, before the new one is applied.
            HiddenChartPreview();
            if (ChartEditControl.Instance.CurrItemChart == null)
            {
                return;
            }
            ChartEditControl.Instance.ChangeChartTemplate(_template, 1);
            _isPreviewOpen = true;
        }

        /// <summary>
        /// The label depends on _template.chartType: column, line and pie each get their own label,
        /// and any other type gives an empty string.
        /// </summary>
        private string ConvertChartType(int chartType)
        {
            var result = string.Empty;
            if (_template.chartType == ChartType.ChartColumn)
            {
                result = "3D柱状图";
            }

            if (_template.chartType == ChartType.ChartLine)
            {
                result = "3D折线图";
            }

            if (_template.chartType == ChartType.ChartPie)
            {
                result = "3D饼图";
            }

            return result;
        }

        /// <summary>
        /// Each enter restarts the delay. Entering twice 0.1 s apart stops the first task, so the
        /// preview shows once, 0.25 s after the second enter.
        /// </summary>
        private void ShowCreateChartPreview(PointerEventData eventData)
        {
            if (_previewTask != null)
            {
                _previewTask.Stop();
            }
            
            _previewTask = Task.CreateTask(WaitForShowChartPreviewItem(), true);
        }

        private IEnumerator WaitForShowChartPreviewItem()
        {
            // WaitForSeconds uses scaled time, so a time scale of 0 would hold the preview back.
            yield return new WaitForSeconds(0.25f);
            ChartEditControl.Instance.ShowChartPreview(_template);
        }

        /// <summary>
        /// Can run when nothing is shown. It reverts only an open change preview, but always stops
        /// the pending task and tells ChartEditControl to hide its preview.
        /// </summary>
        private void HiddenChartPreview()
        {       
            if (_isPreviewOpen)
            {
                ChartEditControl.Instance.RevertPreview();
            }
            
            if (_previewTask != null)
            {
                _previewTask.Stop();
            }

            ChartEditControl.Instance.HiddenChartPreview();
            _isPreviewOpen = false;
        }

        /// <summary>
        /// Overload with the signature the pointer event listeners need.
        /// </summary>
        private void HiddenChartPreview(PointerEventData eventData)
        {
            HiddenChartPreview();
        }
        
        public void SetSelected()
        {
        }

        public void SetTip(int index)
        {
            // The tip key is the base key with the index appended, for example the base key
            // followed by "3" for index 3; it is set only when an insert button exists.
            var tip = MultiLanguageDef.TIP_BtnInsertChart + index;
            if (_insertBtn != null)
            {
                MouseHoverTip.AddMouseHoverTip(_insertBtn.gameObject, tip, TextAnchor.MiddleLeft,true);
            }
        }
    }
}
