using SVGImporter.Utils;

namespace NSVGImporter.Data
{
    /// <summary>
    /// The fill style of a shape, applied to the fills of its SVG.
    /// </summary>
    public interface IFillProperty
    {
        FillData FillData { get; set; }

        ISvg SvgAsset { get; set; }

        void OnUpdate();

        IFillProperty Clone();
    }
}
