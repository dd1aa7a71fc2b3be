using System.Collections.Generic;

namespace SVGImporter
{
    /// <summary>
    /// One part of a picture SVG: vector assets, or an embedded bitmap.
    /// </summary>
    public class SVGAssetContainer
    {
        public bool isSVG;

        public List<SVGAsset> svgAssetList;

        public BitmapData bitmapData;
    }
}
