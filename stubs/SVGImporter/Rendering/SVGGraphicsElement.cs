// Stand-in for the SVG Importer asset (SVGImporter.dll): a shape element; its outline points make the asset's mesh and bounds.
using System.Collections.Generic;
using UnityEngine;

namespace SVGImporter.Rendering
{
    public abstract class SVGGraphicsElement : ISVGElement
    {
        public SVGPaintable paintable { get; private set; }

        protected SVGGraphicsElement(Svg.SvgElement source)
        {
            paintable = new SVGPaintable(source);
        }

        // Outline points in document units (y down); a closed contour repeats its first point at the end.
        internal abstract List<Vector2[]> Contours();
    }
}
