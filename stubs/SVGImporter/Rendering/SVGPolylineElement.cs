// Stand-in for the SVG Importer asset (SVGImporter.dll): <polyline>, an open run of points.
using System.Collections.Generic;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public class SVGPolylineElement : SVGGraphicsElement
    {
        public List<Vector2> listPoints = new List<Vector2>();

        internal SVGPolylineElement(Svg.SvgPolygon source) : base(source)
        {
            for (int i = 0; i + 1 < source.Points.Count; i += 2)
                listPoints.Add(new Vector2(source.Points[i].Value, source.Points[i + 1].Value));
        }

        internal override List<Vector2[]> Contours()
        {
            return new List<Vector2[]> { listPoints.ToArray() };
        }
    }
}
