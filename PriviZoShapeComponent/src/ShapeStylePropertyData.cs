/*
 * A plain record for one predefined style, read from ShapeStyle.json by ShapeInfo, which files it
 * as a line style or a rect style according to isLine.
 */
using NSVGImporter.Data;

namespace PriviZo.ShapeComponent
{
    public class ShapeStylePropertyData : ShapeItemDataBase
    {
        public string fillColor;
        public string outlineColor;
        public float fillOpacity = 0;
        public float outlineOpacity = 0f;
        public float outlineWidth = 0;
        public int outlineType = 0;
        public int arrowIdFront = 0;
        public int arrowIdEnd = 0;
        public bool isLine;

        public string name;
    }
}
