using SVGImporter.Utils;

namespace SVGImporter.Data
{
    /// <summary>
    /// The outline style of a shape, applied to the strokes of its SVG.
    /// </summary>
    public interface ILineStyleProperty
    {
        LineData LineData { get; set; }

        ISvg SvgAsset { get; set; }

        void OnUpdate();

        ILineStyleProperty Clone();
    }
}
