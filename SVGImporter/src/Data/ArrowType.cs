namespace SVGImporter.Data
{
    /// <summary>
    /// Which ends of a line carry arrow heads.
    /// </summary>
    public enum ArrowType
    {
        None = 0,
        BottomArrow = 1,
        All = 2
    }
}
