/*
 * Lists gizmo handle kinds: axis rotations, scale ball and move step.
 */
namespace PriviZo.ShapeComponent
{
    enum GizmoKind
    {
        None            ,
        RotateByXAxis   ,
        RotateByYAxis   ,
        RotateByZAxis   ,
        Scaleball       ,
        MoveStep        ,//手柄步长
    }
}
