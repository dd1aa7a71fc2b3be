using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// The text of a parsed slide element: content, default font and style, colors (#RRGGBB or
    /// "transparent"), direction, alignment ("top"/"middle"/"bottom", "left"/"center"/...),
    /// columns, wrapping, fitting, the preset warp and the paragraphs.
    /// </summary>
    public class TextStandardInfo
    {
        public string textContent;
        public string textFont;
        public float textFontSize;
        //the scale a fitted box applies to the character sizes
        public float fontScale = 1f;
        public string textColor;
        public string textBackGroundColor;
        public float letterSpacing;
        public bool isTextBold;
        public bool isTextItalic;
        public bool isTextUnderLine;
        public bool isTextStrikethrough;
        public bool isTextShadowed;
        public TextOrientationType textOrientation;
        public bool verticalLayout;
        public string textVerticalAlign;
        public string textHorizontalAlign;
        public int textColumnNumber = 1;
        public float textColumnSpace;
        public bool wrapOption;
        public TextBoxArrangementType textBoxArrangementType;
        public string prstTxWarp;
        //the text is a header or footer placeholder
        public bool isHeadFoot;
        public List<TextParagraphInfo> textParagraphInfoList = new List<TextParagraphInfo>();
    }
}
