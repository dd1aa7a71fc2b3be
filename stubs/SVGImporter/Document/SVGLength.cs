// Stand-in for the SVG Importer asset (SVGImporter.dll): a length in user units.
namespace SVGImporter.Document
{
    public struct SVGLength
    {
        public readonly float value;

        public SVGLength(float value)
        {
            this.value = value;
        }
    }
}
