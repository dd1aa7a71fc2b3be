// Stand-in for the SVG Importer asset (SVGImporter.dll): a container element (<svg>, <g>) and the reading of its children.
using System.Collections.Generic;

namespace SVGImporter.Rendering
{
    public class SVGElement : ISVGElement
    {
        public List<ISVGElement> elementList = new List<ISVGElement>();

        public SVGPaintable paintable { get; private set; }

        internal SVGElement(Svg.SvgElement source)
        {
            paintable = new SVGPaintable(source);
            foreach (var child in source.Children)
            {
                var element = Read(child);
                if (element != null)
                    elementList.Add(element);
            }
        }

        // Shapes and groups are kept; text, images, definitions and the like are not.
        static ISVGElement Read(Svg.SvgElement source)
        {
            if (source is Svg.SvgFragment || source is Svg.SvgGroup)
                return new SVGElement(source);
            if (source is Svg.SvgLine)
                return new SVGLineElement((Svg.SvgLine)source);
            if (source is Svg.SvgPolyline)
                return new SVGPolylineElement((Svg.SvgPolygon)source);
            if (source is Svg.SvgPolygon)
                return new SVGPolygonElement((Svg.SvgPolygon)source);
            if (source is Svg.SvgPath || source is Svg.SvgRectangle || source is Svg.SvgCircle || source is Svg.SvgEllipse)
                return new SVGPathElement((Svg.SvgVisualElement)source);
            return null;
        }
    }
}
