// Stand-in for the SVG Importer asset (SVGImporter.dll): an element of a parsed document and its paint.
namespace SVGImporter.Rendering
{
    public interface ISVGElement
    {
        SVGPaintable paintable { get; }
    }
}
