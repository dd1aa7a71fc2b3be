using SVGImporter.Document;

namespace SVGImporter.Utils
{
    /// <summary>
    /// An editable SVG: its parsed document, the asset built from it, and the component that shows it.
    /// </summary>
    public interface ISvg
    {
        SVGDocument Document { get; }

        SVGAsset SvgAsset { get; }

        SVGComponent SvgComponent { get; set; }
    }
}
