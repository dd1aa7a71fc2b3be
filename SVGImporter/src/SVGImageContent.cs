namespace SVGImporter
{
    /// <summary>
    /// The fill layer of a shape.
    /// </summary>
    public class SVGImageContent : SVGImage
    {
    }
}
