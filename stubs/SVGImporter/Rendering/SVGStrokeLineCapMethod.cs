// Stand-in for the SVG Importer asset (SVGImporter.dll): stroke-linecap.
namespace SVGImporter.Rendering
{
    public enum SVGStrokeLineCapMethod
    {
        Butt,
        Round,
        Square
    }
}
