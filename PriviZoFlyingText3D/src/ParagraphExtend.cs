using System;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 段落格式
    /// </summary>
    public class ParagraphExtend : ICloneable
    {
        public Justify justify = Justify.Left;
        //行距：倍数或固定值
        public float lineSpacing = Text3DSetting.LineSpacing;
        public LineSpacingFormat lineSpacingFormat = LineSpacingFormat.Multiple;
        public TextNumberType numberType = TextNumberType.None;

        //左缩进、特殊格式（首行缩进或悬挂）及其度量值、段前段后间距
        public float paddingLeft;
        public SpecialFormat specialFormatType = SpecialFormat.None;
        public float measurementsValue;
        public float beforeParagraphLineSpacing;
        public float afterParagraphLineSpacing;
        //段落里最大的字号，固定行距的默认值由它算出
        public float maxFontSize = Text3DSetting.FontSize;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
