using System;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 单个字符及其样式
    /// </summary>
    public class CharInfo : ICloneable
    {
        public char charStr;
        public CharType charType = CharType.Char;
        public string extendStr;
        public RichInfo richInfo = new RichInfo();
        public CharHyperlinkInfo hyperlinkInfo;

        public object Clone()
        {
            return new CharInfo
            {
                charStr = charStr, charType = charType, extendStr = extendStr,
                richInfo = (RichInfo)richInfo.Clone(), hyperlinkInfo = (CharHyperlinkInfo)hyperlinkInfo.Clone()
            };
        }
    }
}
