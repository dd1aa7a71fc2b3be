namespace PriviZo.PPTParse
{
    /// <summary>
    /// The text direction of a parsed text box.
    /// </summary>
    public enum TextOrientationType
    {
        Horizontal,
        Vertical,
        Vertical270,
        WordArtVertical,
        EastAsianVertical
    }
}
