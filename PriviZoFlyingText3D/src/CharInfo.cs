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

        public bool hasHyperlink
        {
            get { return hyperlinkInfo.hasHyperlink; }
        }

        public object Clone()
        {
            return new CharInfo
            {
                charStr = charStr, charType = charType, extendStr = extendStr,
                richInfo = (RichInfo)richInfo.Clone(), hyperlinkInfo = (CharHyperlinkInfo)hyperlinkInfo.Clone()
            };
        }

        public bool isUnderline
        {
            get { return richInfo.isUnderline; }
        }

        public bool isUnderLineBold
        {
            get { return richInfo.isUnderLineBold; }
        }

        public UnderLineType underLineType
        {
            get { return richInfo.underLineType; }
        }

        public bool isStrike
        {
            get { return richInfo.isStrike; }
        }

        public StrikeLineType strikeLineType
        {
            get { return richInfo.strikeLineType; }
        }

        public bool isBold
        {
            get { return richInfo.isBold; }
            set { richInfo.isBold = value; }
        }

        public string fontFamilyName
        {
            get { return richInfo.fontFamilyName; }
            set { richInfo.fontFamilyName = value; }
        }

        public float size
        {
            get { return richInfo.size; }
            set { richInfo.size = value; }
        }

        //清除全部富文本效果，回到默认样式
        public void ResetRichInfo()
        {
            richInfo = new RichInfo();
        }
    }
}
