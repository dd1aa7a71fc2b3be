using SVGImporter;
using SVGImporter.Utils;

namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// A closed shape (rectangle, ellipse, block arrow ...): its fill and outline are written into
    /// the SVG document, which is then built again.
    /// </summary>
    public class SimilarRectBaseShapeItem : IItemShape, IVertexEdit
    {
        public ISvg SvgAssets { get; set; }

        public Shape2DProperty Property { get; set; }

        /// <summary>
        /// The axes a drag towards the upper or left side mirrors.
        /// </summary>
        public eTransfromType NeedFlip { get; set; }

        public void Fresh()
        {
            if (Property != null)
            {
                if (Property.FillProperty != null)
                    Property.FillProperty.OnUpdate();
                if (Property.LineStyleProperty != null)
                    Property.LineStyleProperty.OnUpdate();
            }
            SVGAssetNew assets = SvgAssets as SVGAssetNew;
            if (assets != null)
                assets.OnUpdate(false);
        }
    }
}
