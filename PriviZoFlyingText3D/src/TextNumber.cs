using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落编号：类型、级别、序号（从 StartValue 起）及编号的字体、颜色、高度（字号的倍数）
    /// </summary>
    public class TextNumber : TextNumberInfo
    {
        public int ListLevel;
        public int Number = 1;
        public int StartValue = 1;
        public char SymbolChar;
        public string FontName;
        public Color32 Color = new Color32(0, 0, 0, 255);
        public float NumberHeight = 1;
        public float MinLabelWidth;
    }
}
