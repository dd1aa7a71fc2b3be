using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 表格样式：分割线宽度与颜色、标题行与间隔行颜色
    /// </summary>
    public class FormStyle : System.ICloneable
    {
        public float NormalPartLineWidth { get; set; }
        public float BigPartLineWidth { get; set; }
        public float BorderPartLineWidth { get; set; }
        public bool TitleRowPartLineIsBig { get; set; }
        public Color32 IitleRowPartLineColor { get; set; }
        public Color32 IntervalRowPartLineColor { get; set; }
        public Color32 IntervalColumnPartLineColor { get; set; }
        public Color32 RowBorderPartLineColor { get; set; }
        public Color32 ColumnBorderPartLineColor { get; set; }
        public Color32 TitleRowColor { get; set; }
        public Color32 IntervalRowColor1 { get; set; }
        public Color32 IntervalRowColor2 { get; set; }
        public bool TitleRowTextIsBold { get; set; }
        public Color32 TitleRowTextColor { get; set; }
        public bool OtherRowTextIsBold { get; set; }
        public Color32 OtherRowTextColor { get; set; }

        public FormStyle()
        {
            NormalPartLineWidth = 2;
            BigPartLineWidth = 4;
            BorderPartLineWidth = 4;
            IitleRowPartLineColor = new Color32(0, 0, 0, 255);
            IntervalRowPartLineColor = new Color32(128, 128, 128, 255);
            IntervalColumnPartLineColor = new Color32(128, 128, 128, 255);
            RowBorderPartLineColor = new Color32(0, 0, 0, 255);
            ColumnBorderPartLineColor = new Color32(0, 0, 0, 255);
            TitleRowColor = new Color32(200, 200, 200, 255);
            IntervalRowColor1 = new Color32(255, 255, 255, 255);
            IntervalRowColor2 = new Color32(240, 240, 240, 255);
            TitleRowTextIsBold = true;
            TitleRowTextColor = new Color32(0, 0, 0, 255);
            OtherRowTextColor = new Color32(0, 0, 0, 255);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
