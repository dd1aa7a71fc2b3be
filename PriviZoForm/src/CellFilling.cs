using System;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 单元格的填充方式
    /// </summary>
    public class CellFilling : ICloneable
    {
        public FillingType fillingType = FillingType.Color;
        public float alpha = 1;
        //为 true 时单元格用 color，否则用样式里的行颜色
        public bool isSetColor;
        public Color32 color;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
