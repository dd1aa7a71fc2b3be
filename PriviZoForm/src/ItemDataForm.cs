using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using PriviZo.Hyperlink;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格元素的保存数据：行列数、列宽、行高、逐列的单元格数据与样式；IsSVGForm 时按 svgContent 显示为图片
    /// </summary>
    public class ItemDataForm : BaseData
    {
        public int FormRowCount { get; set; }
        public int FormColumnCount { get; set; }
        public List<float> ColumnWidthList { get; set; }
        public List<float> RowHeightList { get; set; }
        public List<float> LimitHeightForStr { get; set; }
        public List<VerticalContentData> VerticalContentDataList { get; set; }
        public FormStyle Style { get; set; }
        public IHyperlinkData HyperlinkData { get; set; }
        public bool IsSVGForm { get { return !IsRealItem; } }
        public string svgContent { get; set; }
        public Vector3 AnchoredPosition3D { get; set; }

        public ItemDataForm()
        {
            ColumnWidthList = new List<float>();
            RowHeightList = new List<float>();
            LimitHeightForStr = new List<float>();
            VerticalContentDataList = new List<VerticalContentData>();
            Style = new FormStyle();
        }
    }
}
