using NSVGImporter.Data;
using SVGImporter.Utils;
using UnityEngine;

namespace SVGImporter.Data
{
    /// <summary>
    /// Outline data of a shape: kind, colour, width, opacity, dashes and the arrow heads of a line.
    /// </summary>
    public class LineData
    {
        public ShapeArrowType _arrowTypeOfFront;

        public ShapeArrowType _arrowTypeOfBack;

        public PropertyLineType PropertyLineType { get; set; } = PropertyLineType.Solid;

        public SVGColor Color { get; set; } = new SVGColor(UnityEngine.Color.black);

        public float Width { get; set; } = 1f;

        public float Opacity { get; set; } = 1f;

        public DashedLineType DashedType { get; set; } = DashedLineType.Solid;

        public float[] DashedArray { get; set; }

        public ArrowType ArrowType { get; set; }

        public void SetPropertyLineType(PropertyLineType propertyLineType)
        {
            PropertyLineType = propertyLineType;
        }

        public void SetDashedType(DashedLineType dashedType)
        {
            DashedType = dashedType;
        }

        public void SetDashedArray(float[] dashedArray)
        {
            DashedArray = dashedArray;
        }

        public LineData Clone()
        {
            LineData data = (LineData)MemberwiseClone();
            data.DashedArray = DashedArray == null ? null : (float[])DashedArray.Clone();
            return data;
        }
    }
}
