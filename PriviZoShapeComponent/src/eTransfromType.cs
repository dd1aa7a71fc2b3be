/*
 * Transform axis options: none, X, Y, or both, where XY's value 3 equals X|Y.
 */
namespace PriviZo.ShapeComponent
{
    public enum eTransfromType
    {
        eTransNone = 0,
        eTransAxisX = 1,
        eTransAxisY = 2,
        eTransAxisXY = 3,
    }
}
