using System;

namespace PriviZo.Form
{
    /// <summary>
    /// 单元格数据。行列号从1开始；FatherRow/FatheCol 非0表示被合并，指向合并区左上角的单元格；
    /// ContiansAddRow/ContiansAddColumn 为合并区向下、向右多占的行列数
    /// </summary>
    public class CellData : ICloneable
    {
        public int FatherRow { get; set; }
        public int FatheCol { get; set; }
        public int ContiansAddRow { get; set; }
        public int ContiansAddColumn { get; set; }
        public float CellTextHeight { get; set; }
        public CellFillStr CellFillStr { get; set; }
        public CellFilling Filling { get; set; }
        public bool IsSetTextBoldFormat { get; set; }
        public bool IsSetTextItalicFormat { get; set; }
        public bool IsSetTextColor { get; set; }

        public CellData()
        {
            CellFillStr = new CellFillStr();
            Filling = new CellFilling();
        }

        public object Clone()
        {
            CellData clone = (CellData)MemberwiseClone();
            clone.CellFillStr = (CellFillStr)CellFillStr.Clone();
            clone.Filling = (CellFilling)Filling.Clone();
            return clone;
        }
    }
}
