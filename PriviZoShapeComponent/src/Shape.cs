/*
 * Describes one shape entry read from Shape.json and exposes values derived from it. The SVG text
 * is loaded by resource name on first use, and the basic type and group type are cast from the
 * numeric id and groupId. Each derived value is cached in a private field, where the enum's none
 * value means not yet computed.
 */
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Utils;

namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// Shape的数据结构类
    /// </summary>
    public class Shape : ShapeItemDataBase
    {
        /// <summary>
        /// 图形类型id
        /// </summary>
        public int groupId;
        /// <summary>
        /// 图形名字
        /// </summary>
        public string name;
        /// <summary>
        /// svg资源名字
        /// </summary>
        public string svgResName;
        public string uiResName;
        
        /// <summary>
        /// 默认高度
        /// </summary>
        public float defaultHeight;
        /// <summary>
        /// 默认宽度
        /// </summary>
        public float defaultWidth;

        private ShapeTypeGroup shapeGroupType;
        private ShapeBasicType shapeType;
        private string svgContent;
        
        public string SvgContent
        {
            get
            {
                // The text is reloaded whenever the cache is empty, so a resource that loads as
                // empty text is fetched again on each read.
                if (string.IsNullOrEmpty(svgContent))
                {
                    svgContent = SVGAssetLoader.LoadText(svgResName);
                }
                return svgContent;
            }
        }
        
        /// <summary>
        /// 形状类型
        /// </summary>
        public ShapeBasicType ShapeType
        {
            get
            {
                // If id itself maps to none, the cast is simply redone on each read.
                if (shapeType == ShapeBasicType.none)
                {
                    shapeType = (ShapeBasicType)id;
                }
                return shapeType;
            }
        }

        /// <summary>
        /// 形状通用组合类型
        /// </summary>
        public ShapeTypeGroup GroupType
        {
            get
            {
                if (shapeGroupType == ShapeTypeGroup.None)
                {
                    shapeGroupType = (ShapeTypeGroup) groupId;
                }
                return shapeGroupType;
            }
        }
    }
}
