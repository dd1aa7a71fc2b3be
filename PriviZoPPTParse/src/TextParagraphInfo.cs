using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// One parsed paragraph: its character range in the text (end inclusive), alignment
    /// ("start", "center", "end", "justify", "distribute"), indents and spacing, line height
    /// (fixed or a multiple), numbering, and the runs of character attributes.
    /// </summary>
    public class TextParagraphInfo
    {
        public int startIndex;
        public int endIndex;
        public string xmlId;
        public string adjust;
        public float textIndent;
        public float marginLeft;
        public float marginTop;
        public float marginBottom;
        public bool lineHeightIsFixedValue;
        public float lineHeight;
        public bool isCtrlCHSHeadAndTail;
        public TextNumberingInfo numberingInfo;
        public List<CharAttrSet> charAttrSetList = new List<CharAttrSet>();
    }
}
