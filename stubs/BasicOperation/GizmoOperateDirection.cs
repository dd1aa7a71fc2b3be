// Stand-in for BasicOperation (the editor's operation library): the gizmo handle a drag holds.
namespace BasicOperation
{
    public enum GizmoOperateDirection
    {
        None = -1,
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
        LeftUp = UpperLeft, UpLeft = UpperLeft,
        Up = UpperCenter, TopCenter = UpperCenter,
        RightUp = UpperRight, UpRight = UpperRight,
        Left = MiddleLeft, LeftCenter = MiddleLeft,
        Right = MiddleRight, RightCenter = MiddleRight,
        LeftDown = LowerLeft, DownLeft = LowerLeft,
        Down = LowerCenter, DownCenter = LowerCenter,
        RightDown = LowerRight, DownRight = LowerRight,
    }
}
