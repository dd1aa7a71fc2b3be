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

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
