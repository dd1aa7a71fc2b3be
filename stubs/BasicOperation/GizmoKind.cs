// Stand-in for BasicOperation (the editor's operation library): the kinds of gizmo handle.
namespace BasicOperation
{
    public enum GizmoKind
    {
        None,
        MOVE_LF, MOVE_UD, MOVE_RS,
        RX_IN, RX_MID, RX_OUT, RY_IN, RY_MID, RY_OUT, RZ_IN, RZ_MID, RZ_OUT,
        Rotate, RotateY, Rotate2D, Scale2D, Scaling,
        GizmoZMove, GizmoZPlusMove, GizmoZSubMove,
        GizmoKind2DSize,
        GizmoKind2DRotateU, GizmoKind2DRotateUP, GizmoKind2DRotateUDown,
        GizmoKind2DRotateV, GizmoKind2DRotateVLeft, GizmoKind2DRotateVRight,
        GizmoKind2DRotateW, GizmoKind2DRotateWTopRight, GizmoKind2DRotateWDownLeft,
        Count
    }
}
