using System;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 单元格里的文字数据
    /// </summary>
    public class CellFillStr : ICloneable
    {
        public ItemDataText Text { get; set; }

        public CellFillStr()
        {
            Text = new ItemDataText();
            // A cell's row grows with its text; one line and its padding stay within the default row height.
            Text.TextAdaption = TextAdaption.Grow;
            Text.Padding.Vertical = 10;
        }

        /// <summary>
        /// 按给定列宽排版后文字所需的高度，空文字为默认行高
        /// </summary>
        public float GetCellHeight(float width)
        {
            if (string.IsNullOrEmpty(Text.Text))
            {
                return FormSetting.CellHeight;
            }
            TextInfo textInfo = Text.ToTextInfo();
            textInfo.textWidth = width;
            FlyingText3D.Attribute attribute = FlyingText.ParseToAttribute(textInfo);
            TextDataConversionUtility.Conversion(ref attribute);
            return Mathf.Max(FormSetting.CellHeight, attribute.realHeight + attribute.padding.Vertical);
        }

        public object Clone()
        {
            CellFillStr clone = new CellFillStr();
            clone.Text = (ItemDataText)Text.Clone();
            return clone;
        }
    }
}
