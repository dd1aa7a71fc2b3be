using NSVGImporter.Data;
using SVGImporter.Data;

namespace SVGImporter
{
    /// <summary>
    /// The style of a 2D shape: its fill and its outline.
    /// </summary>
    public class Shape2DProperty
    {
        public IFillProperty FillProperty { get; set; }

        public ILineStyleProperty LineStyleProperty { get; set; }

        /// <summary>
        /// update applies both styles to their SVG at once.
        /// </summary>
        public Shape2DProperty(IFillProperty fillProperty, ILineStyleProperty lineStyleProperty, bool update)
        {
            FillProperty = fillProperty;
            LineStyleProperty = lineStyleProperty;
            if (update)
            {
                if (FillProperty != null)
                {
                    FillProperty.OnUpdate();
                }
                if (LineStyleProperty != null)
                {
                    LineStyleProperty.OnUpdate();
                }
            }
        }

        /// <summary>
        /// A copy with cloned fill and outline data; the SVG asset is shared.
        /// </summary>
        public Shape2DProperty Clone()
        {
            return new Shape2DProperty(FillProperty == null ? null : FillProperty.Clone(),
                LineStyleProperty == null ? null : LineStyleProperty.Clone(), false);
        }
    }
}
