/*
 * Declares a shape item holding an SVG asset and a Shape2DProperty, refreshed through Fresh;
 * PrevScaleInfo pairs a minimum size with a no-flip flag.
 */
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Utils;
using UnityEngine;

namespace PriviZo.ShapeComponent
{
    public struct PrevScaleInfo
    {
        public Vector2 minSize;
        public bool isForbiddenFlip;
    }

    public interface IItemShape:IVertexEdit
    {
        ISvg SvgAssets { get; set; }
        
        Shape2DProperty Property { get; set; }

        void Fresh();

    }

}
