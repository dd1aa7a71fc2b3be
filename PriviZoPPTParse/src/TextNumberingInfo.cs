namespace PriviZo.PPTParse
{
    /// <summary>
    /// A paragraph's list numbering as parsed: the numbering kind (or the bullet character),
    /// level, start value, label width and the label's font, color (#RRGGBB) and size.
    /// </summary>
    public class TextNumberingInfo
    {
        public string numberType;
        public int listLevel;
        public int startValue;
        public float minLabelWidth;
        public string fontFamily;
        public string color;
        public string fontSize;
    }
}
