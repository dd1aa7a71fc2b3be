namespace PriviZo.PPTParse
{
    /// <summary>
    /// How a parsed text box fits its text: not at all, by growing the box, or by shrinking the
    /// font.
    /// </summary>
    public enum TextBoxArrangementType
    {
        Default,
        FlexibleAdjustment,
        AdjustedFontSize
    }
}
