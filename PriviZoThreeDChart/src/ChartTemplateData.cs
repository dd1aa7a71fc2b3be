/*
 * Keeps static, shared chart colour data. SetChartColorList stores the nested colour list it is
 * given and sorts each entry by fill type into three flat caches: solid colours, two-stop
 * gradients and textures. Each call clears the caches first, so they show only the latest list.
 */
using System.Collections.Generic;
using UnityEngine;
using FillType = NSVGImporter.Data.FillType;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 图表模板类
    /// </summary>
    public class ChartTemplateData
    {
        /// <summary>
        /// 填充图表模板
        /// </summary>
        /// <param name="templateList">图表模板列表</param>
        /// <param name="type">type</param>
        public delegate void LoadChartTemplateEvent(List<ChartTemplate> templateList, ChartType type);
        /// <summary>
        /// 获取图表模板回调
        /// </summary>
        public static event LoadChartTemplateEvent LoadChartTemplateCallBack;

        private static List<ChartTemplate> _histogramTemplateList = new List<ChartTemplate>();

        private static List<ChartTemplate> _lineTemplateList = new List<ChartTemplate>();

        private static List<ChartTemplate> _pieTemplateList = new List<ChartTemplate>();

        /// <summary>
        /// Nested list of colour entries, replaced as a whole by SetChartColorList and returned as
        /// it is by ChartColorList.
        /// </summary>
        private static List<List<ChartColor>> _allChartColorList = new List<List<ChartColor>>();

        private static List<Color32> _solidColors = new List<Color32>();

        private static List<GradientColor> _gradientColors = new List<GradientColor>();

        /// <summary>
        /// Keyed by each texture entry's colorData string.
        /// </summary>
        public static Dictionary<string, Texture2D> _textureColors = new Dictionary<string, Texture2D>();

        private static bool _isHistogramLoad = false;

        private static bool _isLineLoad = false;

        private static bool _isPieLoad = false;

        public static List<Color32> solidColors
        {
            get
            {
                return _solidColors;
            }
        }

        public static List<GradientColor> gradientColors
        {
            get
            {
                return _gradientColors;
            }
        }

        public static Dictionary<string, Texture2D> textureColors
        {
            get
            {
                return _textureColors;
            }
        }

        public static List<List<ChartColor>> ChartColorList
        {
            get
            {
                return _allChartColorList;
            }
        }       

        public static void SetChartColorList(List<List<ChartColor>> listColor)
        {
            // The caches are cleared even when listColor is null; in that case they stay empty and
            // the previous nested list is kept.
            if (_solidColors != null)
            {
                _solidColors.Clear();
                _gradientColors.Clear();
                _textureColors.Clear();
            }
            
            if (listColor != null)
            {
                _allChartColorList = listColor;
                for (int i = 0; i < _allChartColorList.Count; i++)
                {
                    List<ChartColor> colors = _allChartColorList[i];
                    for (int j = 0; j < colors.Count; j++)
                    {
                        var chartColor = colors[j];
                        // Entries whose colorType matches none of the three fill types are
                        // skipped.
                        if (chartColor.colorType == (int)FillType.Solid)
                        {
                            _solidColors.Add(MathfHelper.ParseHexstringToColor(chartColor.colorData));
                        }
                        else if (chartColor.colorType == (int)FillType.Gradient)
                        {
                            var strColor = chartColor.colorData.Split(',');
                            // Only data that splits into exactly three comma parts is used; parts
                            // 1 and 2 become the two colours and part 0 is not read. Any other
                            // part count drops the entry.
                            if (strColor.Length == 3)
                            {
                                GradientColor gradientColor = new GradientColor();
                                gradientColor.color1 = MathfHelper.ParseHexstringToColor(strColor[1]);
                                gradientColor.color2 = MathfHelper.ParseHexstringToColor(strColor[2]);
                                _gradientColors.Add(gradientColor);
                            }
                        }
                        else if (chartColor.colorType == (int)FillType.Texture)
                        {
                            // Dictionary.Add throws if two texture entries share the same
                            // colorData, which stops the rest of the loop.
                            _textureColors.Add(chartColor.colorData, chartColor.texture2D);
                        }
                    }
                }
            }
        }
    }
}
