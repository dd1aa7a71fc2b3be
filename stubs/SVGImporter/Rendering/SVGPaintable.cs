// Stand-in for the SVG Importer asset (SVGImporter.dll): the paint of an element, read from its (inherited) SVG attributes.
using System.Linq;
using SVGImporter.Utils;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public class SVGPaintable
    {
        // Null is "none".
        public SVGColor? fillColor;
        public SVGColor? strokeColor;
        public float fillOpacity = 1f;
        public float strokeOpacity = 1f;
        public float strokeWidth;
        public float[] dashArray;
        public SVGStrokeLineCapMethod strokeLineCap;
        public Rect viewport;

        internal SVGPaintable(Svg.SvgElement source)
        {
            fillColor = ToColor(source.Fill);
            strokeColor = ToColor(source.Stroke);
            fillOpacity = source.FillOpacity;
            strokeOpacity = source.StrokeOpacity;
            strokeWidth = strokeColor.HasValue ? source.StrokeWidth.Value : 0f;
            if (source.StrokeDashArray != null && source.StrokeDashArray.Count > 0)
                dashArray = source.StrokeDashArray.Select(u => u.Value).ToArray();
            System.Enum.TryParse(source.StrokeLineCap.ToString(), out strokeLineCap);
        }

        static SVGColor? ToColor(Svg.SvgPaintServer paint)
        {
            var colour = paint as Svg.SvgColourServer;
            if (colour == null || colour == Svg.SvgPaintServer.None)
                return null;
            var c = colour.Colour;
            return new SVGColor(new Color32(c.R, c.G, c.B, c.A));
        }
    }
}
