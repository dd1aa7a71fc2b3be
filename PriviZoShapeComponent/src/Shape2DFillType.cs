/*
 * Lists fill kinds for 2D shapes, from None through Text2DFill.
 */
namespace PriviZo.ShapeComponent
{
    public enum Shape2DFillType
    {
        None,
        PureColor,
        GradientColor,
        Backolor,
        Text2DFill
    }
}
