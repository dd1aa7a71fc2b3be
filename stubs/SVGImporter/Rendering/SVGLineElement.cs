// Stand-in for the SVG Importer asset (SVGImporter.dll): <line>.
using System.Collections.Generic;
using SVGImporter.Document;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public class SVGLineElement : SVGGraphicsElement
    {
        public SVGLength x1, y1, x2, y2;

        internal SVGLineElement(Svg.SvgLine source) : base(source)
        {
            x1 = new SVGLength(source.StartX.Value);
            y1 = new SVGLength(source.StartY.Value);
            x2 = new SVGLength(source.EndX.Value);
            y2 = new SVGLength(source.EndY.Value);
        }

        internal override List<Vector2[]> Contours()
        {
            return new List<Vector2[]> { new[] { new Vector2(x1.value, y1.value), new Vector2(x2.value, y2.value) } };
        }
    }
}
