using SVGImporter.Utils;
using UnityEngine;

namespace SVGImporter
{
    /// <summary>
    /// An image embedded in an SVG: its transform, the offset of its own x and y, and its data URI.
    /// </summary>
    public class BitmapData
    {
        public SVGMatrix matrix;

        public Vector2 drawOffset;

        /// <summary>
        /// The whole data URI, e.g. "data:image/png;base64,iVBOR...".
        /// </summary>
        public string base64String;
    }
}
