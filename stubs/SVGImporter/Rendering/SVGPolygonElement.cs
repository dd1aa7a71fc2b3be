// Stand-in for the SVG Importer asset (SVGImporter.dll): <polygon>, a closed run of points.
using System.Collections.Generic;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public class SVGPolygonElement : SVGPolylineElement
    {
        internal SVGPolygonElement(Svg.SvgPolygon source) : base(source)
        {
        }

        internal override List<Vector2[]> Contours()
        {
            var points = new List<Vector2>(listPoints);
            if (points.Count > 0)
                points.Add(points[0]);
            return new List<Vector2[]> { points.ToArray() };
        }
    }
}
