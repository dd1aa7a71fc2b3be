/*
 * Builds shape items and their style properties, and converts PPT shape and stroke names to local
 * types. The constructor loads the SVG text for each arrow end style once, and
 * GetArrowSVGInfoByType looks those records up by ShapeArrowType. FactoryGetInstance chooses the
 * item class by group. PackageProperty builds the matching Shape2DProperty: Arrows-group shapes
 * get a line style and no fill, and other groups get both. For arrow, doubleArrow and line it also
 * sets the two end styles. The two static parsers only read ShapeInfo's shape list and fixed
 * string tables.
 */
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Data;
using SVGImporter.Utils;
using System.Collections.Generic;
using UnityEngine;


namespace PriviZo.ShapeComponent
{
    public class Shape2DFactory
    {

        /// <summary>
        /// Filled once in the constructor, with one entry per name in _arrowTypeName.
        /// </summary>
        private readonly List<ArrowsLineBaseItem.ArrowSVGInfo> _arrowSVGInfos =
            new List<ArrowsLineBaseItem.ArrowSVGInfo>();

        //箭头线对应的SVG的名字
        private readonly string[] _arrowTypeName = new string[]
        {  "01 直线", "02 箭头","03 方形", "04 菱形"};

        /// <summary>
        /// Paired by index with _arrowTypeName; the constructor indexes both arrays with the name
        /// array's length, so the two must stay the same length.
        /// </summary>
        private readonly ShapeArrowType[] _arrowTypeEnum = new ShapeArrowType[]
        { ShapeArrowType.right_straight, ShapeArrowType.right_arrow,ShapeArrowType.right_square,ShapeArrowType.right_diamond };

        public Shape2DFactory()
        {
            for (int i = 0; i < _arrowTypeName.Length; i++)
            {
                var itemInfo = new ArrowsLineBaseItem.ArrowSVGInfo();
                itemInfo._svgName = _arrowTypeName[i];
                itemInfo._arrowType = _arrowTypeEnum[i];
                // Content is looked up by the name string, so renaming an entry changes which text
                // is loaded.
                itemInfo._svgContent = SVGAssetLoader.LoadText(itemInfo._svgName);
                _arrowSVGInfos.Add(itemInfo);
            }
        }

        /// <summary>
        /// 根据类型查找对应类型的箭头 
        /// </summary>
        /// <param name="type">枚举类型</param>
        public ArrowsLineBaseItem.ArrowSVGInfo GetArrowSVGInfoByType(ShapeArrowType type)
        {
            // Linear scan that returns the first record with the given type; any type outside the
            // four loaded returns null, so callers must check.
            for (int i = 0; i < _arrowSVGInfos.Count; i++)
            {
                if (_arrowSVGInfos[i]._arrowType == type)
                {
                    return _arrowSVGInfos[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 工厂函数 用来生产item
        /// </summary>
        /// <param name="type">具体的类型 做预留 备用</param>
        /// <param name="group">具体的组 线段组 图形组</param>
        public IItemShape FactoryGetInstance(ShapeBasicType type, ShapeTypeGroup group)
        {
            // type is not consulted; the Arrows group gets an ArrowsLineBaseItem and every other
            // group gets a SimilarRectBaseShapeItem.
            IItemShape item = null;
            if (group == ShapeTypeGroup.Arrows)
            {
                item = new ArrowsLineBaseItem();
            }
            else
            {
                item = new SimilarRectBaseShapeItem();
            }
            return item;
        }





        public Shape2DProperty PackageProperty(ShapeBasicType type,
            ShapeTypeGroup group, ISvg svg)
        {
            ILineStyleProperty propLine = GetLineStylePropert(group, svg);
            IFillProperty propFill = GetFillProperty(group, svg);

            // Only line data is touched here because the fill is null for Arrows; types other than
            // these three keep whatever end styles a new LineData has.
            if (type == ShapeBasicType.arrow)
            {
                propLine.LineData._arrowTypeOfBack = ShapeArrowType.right_arrow;
                propLine.LineData._arrowTypeOfFront = ShapeArrowType.right_straight;
            }
            else if (type == ShapeBasicType.doubleArrow)
            {
                propLine.LineData._arrowTypeOfBack = ShapeArrowType.right_arrow;
                propLine.LineData._arrowTypeOfFront = ShapeArrowType.right_arrow;
            }
            else if (type == ShapeBasicType.line)
            {
                propLine.LineData._arrowTypeOfFront = ShapeArrowType.right_straight;
                propLine.LineData._arrowTypeOfBack = ShapeArrowType.right_straight;
            }
            // The third argument is passed as false for every shape built here.
            return new Shape2DProperty(propFill, propLine, false);
        }

        private ILineStyleProperty GetLineStylePropert(ShapeTypeGroup group, ISvg svg)
        {
            LineStyleProperty lineStyle = new LineStyleProperty(svg);
            // Marks the line style as a line shape exactly when the group is Arrows.
            lineStyle.IsLineType = group == ShapeTypeGroup.Arrows ? true : false;
            return lineStyle;
        }

        private IFillProperty GetFillProperty(ShapeTypeGroup group, ISvg svg)
        {
            IFillProperty fillStyle = null;
            // Arrows-group shapes get no fill property, so their Shape2DProperty carries a null
            // fill.
            if (group != ShapeTypeGroup.Arrows)
            {
                fillStyle = new FillProperty(svg);
            }
            return fillStyle;
        }

        /// <summary>
        /// 把PPT类型转为本地类型
        /// </summary>
        public static ShapeBasicType ParsePPTShapeToLocalType(string pptShapeName)
        {
            pptShapeName = pptShapeName.Trim();
            // After Trim any inner space lies past index 0, so only the first word is kept:
            // "Rectangle 3" becomes "Rectangle", which is then matched against each
            // Shape.description.
            if (pptShapeName.IndexOf(" ") > 0)
            {
                pptShapeName = pptShapeName.Split(' ')[0];
            }
            ShapeBasicType shape = ShapeBasicType.none;
            List<PriviZo.ShapeComponent.Shape> ListShape = ShapeInfo.Instance.ListShape;
            for (int i = 0; i < ListShape.Count; i++)
            {
                if (pptShapeName == ListShape[i].description)
                {
                    shape = ListShape[i].ShapeType;
                    return shape;
                }
            }
            // Reached when no description matched, so the result is ShapeBasicType.none.
            return shape;
        }

        /// <summary>
        /// 把本地类型进行转换
        /// </summary>
        /// <param name="pptStrokeType">线段类型</param>
        /// <param name="pptDashName">虚线类型</param>
        public static DashedLineType ParsePPTLineTypeToLocal(string pptStrokeType, string pptDashName)
        {
            // Trimming happens only when both strings are non-empty; otherwise they are compared
            // as given.
            if (!string.IsNullOrEmpty(pptStrokeType) && !string.IsNullOrEmpty(pptDashName))
            {
                pptStrokeType = pptStrokeType.Trim();
                pptDashName = pptDashName.Trim();
            }
            // solid is the fallback, so an unrecognised dash name returns solid, and an
            // unrecognised stroke type is logged and still returns solid.
            DashedLineType lineType = DashedLineType.solid;
            if (pptStrokeType == "solid")
            {
                lineType = DashedLineType.solid;
            }
            else if (pptStrokeType == "dash")
            {
                switch (pptDashName)
                {
                    case "SysDot":
                        lineType = DashedLineType.dot;
                        break;
                    case "SysDash":
                        lineType = DashedLineType.dash;
                        break;
                    case "Dashed_20__28_var_29_":
                        lineType = DashedLineType.dash_1_2;
                        break;
                    case "DashDot":
                        lineType = DashedLineType.dashDot;
                        break;
                    case "LongDash":
                        lineType = DashedLineType.longDash;
                        break;
                    case "LongDashDot":
                        lineType = DashedLineType.longDashDot;
                        break;
                    case "LongDashDotDot":
                        lineType = DashedLineType.lashDotDot;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                Debug.LogError("the stroke type is unable to identify : " + pptStrokeType);
            }
            return lineType;
        }

    }
}
