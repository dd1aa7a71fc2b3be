// Stand-in for the SVG Importer asset (SVGImporter.dll): a component that shows an SVGAsset.
using UnityEngine;

namespace SVGImporter
{
    public interface ISVGRenderer
    {
        SVGAsset vectorGraphics { get; set; }

        Bounds ContentShapeBounds { get; }

        Bounds StrokeShapeBounds { get; }
    }
}
