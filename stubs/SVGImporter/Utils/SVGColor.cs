// Stand-in for the SVG Importer asset (SVGImporter.dll): a paint colour, from a Unity colour or a hex text.
using UnityEngine;

namespace SVGImporter.Utils
{
    public struct SVGColor
    {
        public Color color;

        public SVGColor(Color color)
        {
            this.color = color;
        }

        public SVGColor(string hex)
        {
            color = SVGColorExtractor.FromHex(hex);
        }
    }
}
