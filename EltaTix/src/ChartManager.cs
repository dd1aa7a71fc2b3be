/*
 * Loads chart colour palettes and chart templates from JSON under the streaming assets folder and
 * caches them in one lazily created shared instance. On Windows the files are read directly; on
 * other platforms they go through a synchronous WWW text load. Template lists are parsed once, and
 * then handed out through LoadChartTemplateCallBack, which InitLoadChartType wires to fill
 * ChartTypeData per chart type. Colour palettes are split by colorType into solid, gradient and
 * texture lists, and texture entries are resolved to Texture2D assets from an asset bundle.
 */
using Newtonsoft.Json;
using PriviZo.ThreeDChart;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using PRIRAVEXCommon;
using System;
using SylaTec;

namespace EltaTix
{
    public class ChartManager
    {
        /// <summary>
        /// Cached template lists per kind, replaced wholesale by ParseChartTemplate and then served
        /// by LoadChartTemplate while _isChartTemplateLoaded is true.
        /// </summary>
        private List<ChartTemplate> _histogramTemplateList = new List<ChartTemplate>();
        private List<ChartTemplate> _lineTemplateList = new List<ChartTemplate>();
        private List<ChartTemplate> _pieTemplateList = new List<ChartTemplate>();
        /// <summary>
        /// Colour groups from ChartColor.json; a non-empty list short-circuits LoadChartColor.
        /// </summary>
        private List<List<ChartColor>> _allChartColorList = new List<List<ChartColor>>();

        /// <summary>
        /// Filled by ParseLocalChartColor by appending, so they accumulate rather than replace on
        /// repeated parses.
        /// </summary>
        private List<Color32> _solidColors = new List<Color32>();
        private List<GradientColor> _gradientColors = new List<GradientColor>();
        public List<string> _textureColors = new List<string>();

        /// <summary>
        /// Set by ParseChartTemplate and reset only by Release; while false every LoadChartTemplate
        /// call re-reads the template file.
        /// </summary>
        private bool _isChartTemplateLoaded = false;

        // chartType
        private Dictionary<ChartType, List<ChartTemplate>> _chartTypeData = new Dictionary<ChartType, List<ChartTemplate>>();

        /// <summary>
        /// Keyed by ChartType and filled only through the callback that InitLoadChartType
        /// subscribes.
        /// </summary>
        public Dictionary<ChartType, List<ChartTemplate>> ChartTypeData { get => _chartTypeData;}

        private static ChartManager instance = null;
        private static readonly object locker = new object();
        public static ChartManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once created, the inner
                // test stops two threads that both passed the outer test from each creating an
                // instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if(instance == null)
                        {
                            instance = new ChartManager();
                        }
                    }
                }

                return instance;
            }
        }

        public delegate void LoadChartTemplateEvent(List<ChartTemplate> templateList, ChartType type);
        public event LoadChartTemplateEvent LoadChartTemplateCallBack;

        public List<Color32> solidColors { get { return _solidColors; } }
        public List<GradientColor> gradientColors { get { return _gradientColors; } }
        public List<string> textureColors { get { return _textureColors; } }

        /// <summary>
        /// Colours are loaded before templates.
        /// </summary>
        public void InitLoadChartData()
        {
            InitLoadChartColor();
            InitLoadChartType();
        }

        public void InitLoadChartColor()
        {
            string path = Path.Combine(Application.streamingAssetsPath, ChartEditControl.Instance.ChartColorPath);
            if (PlatformUtility.IsWindows)
            {
                if (File.Exists(path))
                {
                    string ChartColorJson = File.ReadAllText(path);
                    if (!string.IsNullOrEmpty(ChartColorJson))
                    {
                        List<List<ChartColor>> tempAllChartColorList =
                            JsonConvert.DeserializeObject<List<List<ChartColor>>>(ChartColorJson);
                        LoadChartTextures(tempAllChartColorList);
                        // This list goes to ChartTemplateData and is not stored in
                        // _allChartColorList, so LoadChartColor still reads its own file.
                        ChartTemplateData.SetChartColorList(tempAllChartColorList);
                    }
                }
            }
            else
            {
                string ChartColorJson = WWWUtility.LoadTextSync(path);
                if (!string.IsNullOrEmpty(ChartColorJson))
                {
                    List<List<ChartColor>> tempAllChartColorList =
                        JsonConvert.DeserializeObject<List<List<ChartColor>>>(ChartColorJson);
                    LoadChartTextures(tempAllChartColorList);
                    ChartTemplateData.SetChartColorList(tempAllChartColorList);
                }
            }
        }

        public void InitLoadChartType()
        {
            // Removing before adding keeps exactly one subscription even if InitLoadChartType runs
            // more than once, so the handler never fires twice per load.
            LoadChartTemplateCallBack -= ParseChartTemplateData;
            LoadChartTemplateCallBack += ParseChartTemplateData;

            // Casts 0 to 3 to ChartType; any value that is neither Line nor Pie falls into the
            // default branch of LoadChartTemplate and receives the histogram list under its own
            // key.
            for (int i = 0; i < 4; i++)
            {
                LoadChartTemplate((ChartType)i);
            }
        }

        private void ParseChartTemplateData(List<ChartTemplate> templatelist, ChartType type)
        {
            _chartTypeData[type] = templatelist;
        }

        public void Release()
        {
            // Resetting the flag means the next LoadChartTemplate call parses the template file
            // again; ChartTypeData itself is left as it is.
            LoadChartTemplateCallBack = null;
            _histogramTemplateList?.Clear();
            _lineTemplateList?.Clear();
            _pieTemplateList?.Clear();
            _allChartColorList?.Clear();
            _textureColors?.Clear();
            _solidColors?.Clear();
            _gradientColors?.Clear();
            _isChartTemplateLoaded = false;
        }

        // 将Color关联贴图
        private void LoadChartTextures(List<List<ChartColor>> colors)
        {
            for (int i = 0; i < colors.Count; i++)
            {
                // A group's kind is decided by its first entry only; empty groups or a null first
                // entry are skipped.
                if (colors[i].Count > 0 && colors[i][0] != null)
                {
                    // 如果是贴图类型
                    if (colors[i][0].colorType == 2)
                    {
                        for (int j = 0; j < colors[i].Count; j++)
                        {
                            if (colors[i][j] != null)
                            {
                                // colorData is used as the asset name inside the bundle at ABPath,
                                // and the result is attached to the same ChartColor object the
                                // caller then passes on.
                                Texture2D colorTexture =
                                    LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<Texture2D>(ChartEditControl.Instance.ABPath, colors[i][j].colorData, false, null);
                                colors[i][j].texture2D = colorTexture;
                            }
                        }
                    }
                }
            }
        }


        public void LoadChartTemplate(ChartType type)
        {
            // First call: the file is parsed, and ParseChartTemplate calls back into this method
            // with the flag now true, so the callback fires from this branch; later calls skip the
            // file entirely.
            if (_isChartTemplateLoaded)
            {
                List<ChartTemplate> templateList = null;
                switch (type)
                {
                    case ChartType.Line:
                        templateList = _lineTemplateList;
                        break;
                    case ChartType.Pie:
                        templateList = _pieTemplateList;
                        break;
                    case ChartType.Histogram:
                    default:
                        templateList = _histogramTemplateList;
                        break;
                }

                // Nothing is delivered if no handler is subscribed, or if the file was missing or
                // empty, in which case the flag stays false.
                if (LoadChartTemplateCallBack != null)
                {
                    LoadChartTemplateCallBack(templateList, type);
                }
            }
            else
            {
                string path = Path.Combine(Application.streamingAssetsPath, ChartEditControl.Instance.ChartTemplatePath);

                if (PlatformUtility.IsWindows)
                {
                    if (File.Exists(path))
                    {
                        string TemplateJson = File.ReadAllText(path);
                        if (!string.IsNullOrEmpty(TemplateJson))
                        {
                            ParseChartTemplate(TemplateJson, type);
                        }
                    }
                }
                else
                {
                    string TemplateJson = WWWUtility.LoadTextSync(path);
                    if (!string.IsNullOrEmpty(TemplateJson))
                    {
                        ParseChartTemplate(TemplateJson, type);
                    }
                }
            }
        }

        private void ParseChartTemplate(string text, ChartType type)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // The flag is set before parsing so the recursive LoadChartTemplate call below
                // takes the cached branch instead of reading the file again.
                _isChartTemplateLoaded = true;
                Newtonsoft.Json.Linq.JToken jjobj = Newtonsoft.Json.Linq.JToken.Parse(text);
                // The root JSON object must contain Histogram, Line and Pie keys; a missing key
                // makes the indexer return null and ToString throws.
                _histogramTemplateList = JsonConvert.DeserializeObject<List<ChartTemplate>>(jjobj["Histogram"].ToString());
                _lineTemplateList = JsonConvert.DeserializeObject<List<ChartTemplate>>(jjobj["Line"].ToString());
                _pieTemplateList = JsonConvert.DeserializeObject<List<ChartTemplate>>(jjobj["Pie"].ToString());
                ConvertChartLanguageID(_histogramTemplateList);
                ConvertChartLanguageID(_lineTemplateList);
                ConvertChartLanguageID(_pieTemplateList);
                // All three lists are rebuilt regardless of type; only the requested type is
                // delivered here.
                LoadChartTemplate(type);
            }
        }

        /// <summary>
        /// Row 0 and column 0 of chartData act as headers; cell [0,0] is left untouched.
        /// </summary>
        public void ConvertChartLanguageID(List<ChartTemplate> chartDataList)
        {
            if (chartDataList == null)
            {
                return;
            }

            for (int i = 0; i < chartDataList.Count; i++)
            {
                // Overwrites column 0 of each data row with a fixed prefix plus the row index; for
                // a 3 by 4 array rows 1 and 2 get the prefix followed by 1 and 2.
                for (int j = 1; j < chartDataList[i].chartData.GetLength(0); j++)
                {
                        chartDataList[i].chartData[j, 0] = "种类" + j;
                }
                // Overwrites row 0 of each data column with a second prefix plus the column index;
                // with 4 columns, columns 1 to 3 are labelled.
                for (int k = 1; k < chartDataList[i].chartData.GetLength(1); k++)
                {
                        chartDataList[i].chartData[0, k] = "系列" + k;
                }
            }
        }

        public List<List<ChartColor>> LoadChartColor()
        {
            // Returns the cached groups without touching the file once any have been loaded; an
            // empty or null list triggers a reload.
            if (_allChartColorList != null && _allChartColorList.Count > 0)
            {
                return _allChartColorList;
            }

            // This path is fixed here, unlike InitLoadChartColor, which takes its path from
            // ChartEditControl.
            string ChartConfigColorPath = UnityEngine.Application.streamingAssetsPath + "/ThirdPlugins/3DChart/ChartColor.json";
            string filterText = string.Empty;
            if (PlatformUtility.IsWindows)
            {
                if (File.Exists(ChartConfigColorPath))
                {
                    filterText = File.ReadAllText(ChartConfigColorPath);

                }
                else
                {
                    LogHelper.Log("Load Chart Config Color: Can't find config file. File Path: " + ChartConfigColorPath, PRIRAVEXCommon.LogHelper.LogType.Warrning);
                }
            }
            else
            {
                filterText = WWWUtility.LoadTextSync(ChartConfigColorPath);
            }
            // On any load failure the warning is logged and the current, possibly empty, list is
            // returned.
            if (string.IsNullOrEmpty(filterText))
            {
                LogHelper.Log("Load Chart Config Color: Can't load config. File Path: " + ChartConfigColorPath, PRIRAVEXCommon.LogHelper.LogType.Warrning);
            }
            else
            {
                ParseLocalChartColor(filterText);
            }

            return _allChartColorList;
        }


        private void ParseLocalChartColor(string jsonText)
        {
            // Replaces the group list, while the flattened solid, gradient and texture lists below
            // are appended to.
            _allChartColorList = JsonConvert.DeserializeObject<List<List<ChartColor>>>(jsonText);

            for (int i = 0; i < _allChartColorList.Count; i++)
            {
                List<ChartColor> subList = _allChartColorList[i];
                for (int j = 0; j < subList.Count; j++)
                {
                    ChartColor cc = subList[j];
                    if (cc.colorType == 0)
                    {
                        // colorType 0 holds a single hex string.
                        _solidColors.Add(MathfHelper.ParseHexstringToColor(cc.colorData));
                    }
                    else if (cc.colorType == 1)
                    {
                        // colorType 1 must split on commas into exactly three parts; part 0 is
                        // ignored and parts 1 and 2 become the two gradient ends, e.g.
                        // "a,#FF0000,#0000FF" gives red to blue. Any other count drops the entry
                        // silently.
                        string[] tempGradientColor = cc.colorData.Split(',');
                        if (tempGradientColor.Length == 3)
                        {
                            GradientColor gc = new GradientColor();
                            gc.color1 = MathfHelper.ParseHexstringToColor(tempGradientColor[1]);
                            gc.color2 = MathfHelper.ParseHexstringToColor(tempGradientColor[2]);
                            _gradientColors.Add(gc);
                        }
                    }
                    else if (cc.colorType == 2)
                    {
                        // colorType 2 keeps only the asset name; no texture is loaded here.
                        _textureColors.Add(cc.colorData);
                    }
                }
            }
        }
    }
}
