/*
 * Declares the data a 2D shape item carries: transform, size, basic shape type, and the line and
 * fill data that the style property classes apply to SVG elements.
 */
using NSVGImporter.Data;
using SVGImporter;
using SVGImporter.Data;
using UnityEngine;

namespace PriviZo.ShapeComponent
{
    public interface IItemDataShape2D
    {

        Vector3 Position { get; set; }

        Vector3 Rotation { get; set; }

        Vector3 Scale { get; set; }

        float Width { get; set; }
        float Height { get; set; }

        ShapeBasicType ShapeType { get; set; }

        LineData ShapeLineData { get; set; }
        /// <summary>
        /// 容器对象的填充属性                                           
        /// </summary>
        FillData ShapeFillData { get; set; }

    }
}
