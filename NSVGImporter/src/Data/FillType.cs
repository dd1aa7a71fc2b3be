namespace NSVGImporter.Data
{
    /// <summary>
    /// Kinds of fill. The names PowerPoint import uses (No, Color, Texture, HatchStyle) share the
    /// values of the editor's names.
    /// </summary>
    public enum FillType
    {
        None = 0,
        No = None,
        Solid = 1,
        PureColor = Solid,
        Color = Solid,
        Gradient = 2,
        FillTexture = 3,
        Texture = FillTexture,
        AddImage = FillTexture,
        Backgroud = 4,
        HatchStyle = 5
    }
}
