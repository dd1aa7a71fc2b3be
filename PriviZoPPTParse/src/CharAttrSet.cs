namespace PriviZo.PPTParse
{
    /// <summary>
    /// The attributes of a run of characters [startIndex, endIndex) of a text.
    /// </summary>
    public class CharAttrSet
    {
        public int startIndex;
        public int endIndex;
        public string font;
        public float size;
        public bool isBold;
        public bool isItalic;
        public bool isShadowed;
        public bool isStrikethrough;
        public string strikeLineType;
        public bool isUnderLine;
        public string underLineStyle;
        public string underLineType;
        public string underLineWidth;
        public string underLineColor;
        public float letterSpacing;
        public string textPosition;
        public string backgroundColor;
        public FillInfo FillInfo = new FillInfo();
        public LineInfo LineInfo = new LineInfo();
        public HyperlinkInfo HyperlinkInfo;
    }
}
