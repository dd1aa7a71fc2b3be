namespace SVGImporter.Data
{
    /// <summary>
    /// Kinds of outline; the older and the import names share the values of the editor's names.
    /// </summary>
    public enum PropertyLineType
    {
        None = 0,
        noLine = None,
        NoOutline = None,
        NONE_PROPERTY_LINE = None,
        Solid = 1,
        Single = Solid,
        Gradient = 2,
        Layout = 3
    }
}
