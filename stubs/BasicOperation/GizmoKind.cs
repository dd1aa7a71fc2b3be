// Stand-in for BasicOperation (the editor's operation library): the kinds of gizmo handle.
namespace BasicOperation
{
    // The editor's switches on a pressed handle's kind list None, the rotate rings, the moves and Count, each once,
    // and throw on any other (DetailGuideManager); so the 2D gizmo's names are other names of these: its turns about
    // X, Y and Z and its move step those of the rings and the moves (the guide a press opens is passed by a drag of the
    // same handle: Rotate2D, RotateY, Rotate, Scale2D), its scale balls, which turn about no axis, None.
    public enum GizmoKind
    {
        None,
        MOVE_LF, MOVE_UD, MOVE_RS,
        RX_IN, RX_MID, RX_OUT, RY_IN, RY_MID, RY_OUT, RZ_IN, RZ_MID, RZ_OUT,
        Scaling,
        Count,
        Rotate2D = RX_MID, RotateY = RY_MID, Rotate = RZ_MID, Scale2D = MOVE_UD,
        GizmoZMove = MOVE_UD, GizmoZPlusMove = MOVE_LF, GizmoZSubMove = MOVE_RS,
        GizmoKind2DSize = None,
        GizmoKind2DRotateU = RX_MID, GizmoKind2DRotateUP = RX_OUT, GizmoKind2DRotateUDown = RX_IN,
        GizmoKind2DRotateV = RY_MID, GizmoKind2DRotateVLeft = RY_IN, GizmoKind2DRotateVRight = RY_OUT,
        GizmoKind2DRotateW = RZ_MID, GizmoKind2DRotateWTopRight = RZ_OUT, GizmoKind2DRotateWDownLeft = RZ_IN,
    }
}
