// Stand-in for the SVG Importer asset (SVGImporter.dll): an SVG text parsed with the Svg package into editable elements;
// the root's viewport is the viewBox, else the width and height.
using SVGImporter.Rendering;
using UnityEngine;

namespace SVGImporter.Document
{
    public class SVGDocument
    {
        public SVGElement rootElement { get; private set; }

        public SVGDocument(string svgText)
        {
            var document = Svg.SvgDocument.FromSvg<Svg.SvgDocument>(svgText);
            rootElement = new SVGElement(document);
            var box = document.ViewBox;
            rootElement.paintable.viewport = box.Width > 0 && box.Height > 0
                ? new Rect(box.MinX, box.MinY, box.Width, box.Height)
                : new Rect(0, 0, Length(document.Width), Length(document.Height));
        }

        // A width or height in percent (the default 100%) gives no size of its own.
        static float Length(Svg.SvgUnit unit)
        {
            return unit.Type == Svg.SvgUnitType.Percentage ? 0f : unit.Value;
        }
    }
}
