namespace SVGImporter
{
    /// <summary>
    /// An outline layer of a shape.
    /// </summary>
    public class SVGImageStroke : SVGImage
    {
    }
}
