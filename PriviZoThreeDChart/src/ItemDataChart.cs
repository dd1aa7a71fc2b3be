/*
 * Holds the data for one chart item: its ChartInfo, SVG text, image data and size. Width and
 * Height hide the BaseData versions. When the item is not an SVG chart, which means IsRealItem is
 * true, they read from ChartInfo and write into it as well as the base. Otherwise they use only
 * the base values. SetChartInfo replaces ChartInfo with one built from a template, carrying over
 * the current size.
 */
using UnityEngine;
using PriviZo.DataProvider.BaseData;
using PriviZo.DataProvider.DataConvert;
using UnityEngine.Events;

namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// 图表数据类
    /// </summary>
    public class ItemDataChart : BaseData
    {
        /// <summary>
        /// 对应的图表信息
        /// </summary>
        public ChartInfo ChartInfo { get; set; }
        /// <summary>
        /// svg文件
        /// </summary>
        public string svgContent;
        /// <summary>
        /// 图片数据
        /// </summary>
        public _3DPPT_IMAGE.ItemDataImage chartImageData;
        public float scale = 1;
        /// <summary>
        /// ChartInfo is assigned before Width and Height, so the 500 by 343 defaults reach it when
        /// the item is not an SVG chart.
        /// </summary>
        public ItemDataChart(ChartInfo chartInfo)
        {
            ChartInfo = chartInfo;
            LocalScale = Vector3.one;
            Width = 500;
            Height = 343;
        }
        public ItemDataChart()
        {
            ChartInfo = new ChartInfo();
            LocalScale = Vector3.one;
            Width = 500;
            Height = 343;
        }

        /// <summary>
        /// The size is read before ChartInfo is replaced, so for a non-SVG chart it comes from the
        /// previous ChartInfo. Rotation comes from the template, and it is also stored as
        /// OriginRotation.
        /// </summary>
        public void SetChartInfo(ChartTemplate chartTemplate)
        {
            ChartInfo chartInfo = new ChartInfo();
            chartInfo.width = Width;
            chartInfo.height = Height;
            LocalRotation = new Vector3(chartTemplate.rotateX, chartTemplate.rotateY, chartTemplate.rotateZ);
            OriginRotation = LocalRotation;
            chartInfo.SetChartInfo(chartTemplate);
            // Depth comes from the ChartConfig singleton, and the title gets a fixed text after
            // the template is applied.
            chartInfo.Depth = SingletonBase<ChartConfig>.Instance.chartDepth;
            chartInfo.chartTitle.title.Text = "图表标题";
            ChartInfo = chartInfo;
        }
        private bool isImage = false;
        /// <summary>
        /// 图表深度
        /// </summary>
        public float Depth;
        public bool IsImage;

        /// <summary>
        /// 是否是SVG图表
        /// </summary>
        public bool IsSVGChart
        {
            get
            {
                return !IsRealItem;
            }
        }

        /// <summary>
        /// Getter and setter both check IsSVGChart first. SVG charts ignore ChartInfo, and a null
        /// ChartInfo falls back to the base value.
        /// </summary>
        public new float Width
        {
            get
            {
                if (!IsSVGChart && ChartInfo != null)
                {
                    return ChartInfo.width;
                }
                return base.Width;
            }
            // The base value is always set, so it stays in step with ChartInfo for non-SVG charts.
            set
            {
                if (!IsSVGChart && ChartInfo != null)
                {
                    ChartInfo.width = value;
                }
                base.Width = value;
            }
        }

        public new float Height
        {
            get
            {
                if (!IsSVGChart && ChartInfo != null)
                {
                    return ChartInfo.height;
                }
                return base.Height;
            }
            set
            {
                if (!IsSVGChart && ChartInfo != null)
                {
                    ChartInfo.height = value;
                }
                base.Height = value;
            }
        }
    }
}
