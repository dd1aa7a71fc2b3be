namespace PriviZo.ShapeComponent
{

    /// <summary>
    /// Local shape types. ShapeInfo descriptions map imported names to these values, so keep the
    /// numbers stable.
    /// </summary>
    public enum ShapeBasicType
    {
        /// <summary>
        /// Returned when an imported name has no match.
        /// </summary>
        none = 0,
        /// <summary>
        /// Only these first three types get arrow heads in PackageProperty.
        /// </summary>
        line = 1,
        arrow = 2,
        doubleArrow = 3,
        rectangle = 4,
        roundedRectangle = 5,
        rectangle_CutOneSide = 6,
        rectangle_CutIpsilateral = 7,
        rectangle_CutAcrossSide = 8,
        roundedRectangle_Single1 = 9,
        roundedRectangle_Single2 = 10,
        roundedRectangle_Ipsilateral = 11,
        roundedRectangle_Across = 12,
        ellipse = 13,
        triangle_Isosceles = 14,
        triangle_Right = 15,
        parallelogram = 16,
        trapezoid = 17,
        rhombus = 18,
        regularPentagon = 19,
        hexagon = 20,
        heptagon = 21,
        octagon = 22,
        decagon = 23,
        dodecagon = 24,
        doubleBrace = 25,
        doubleBrace_Big = 26,
        leftSquareBracket = 27,
        rightSquareBracket = 28,
        leftBrace = 29,
        rightBrace = 30,
        /// <summary>
        /// Block arrow shapes that can be filled, unlike the line arrows above.
        /// </summary>
        arrow_right = 31,
        arrow_left = 32,
        arrow_Up = 33,
        arrow_Down = 34,
        plusSign = 35,
        minus = 36,
        productSign = 37,
        divisionSign = 38,
        equalSign = 39,
        unequalSign = 40,
        flowDiagram_Begin = 41,
        flowDiagram_Decision = 42,
        flowDiagram_Process = 43,
        star_Boom8pt = 44,
        star_Boom14pt = 45,
        star_Cross = 46,
        star_FivePoint = 47,
        star_SixPoint = 48,
        star_EightPoint = 49,
        bubble_Rectangle = 50,
        bubble_RoundedRectangle = 51,
        bubble_ellipse = 52,
        bubble_Cloud = 53,

    }
}
