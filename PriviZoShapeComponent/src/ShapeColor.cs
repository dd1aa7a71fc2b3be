/*
 * Holds one palette entry as a hex color string; ShapeInfo reads the list from ShapeColorHex.json.
 */
using NSVGImporter.Data;

namespace PriviZo.ShapeComponent
{
    public class ShapeColor : ShapeItemDataBase
    {
        public string hexColor;
    }
}
