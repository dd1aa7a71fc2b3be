namespace PriviZo.Form
{
    /// <summary>
    /// 缩放框上拖动点的位置
    /// </summary>
    public enum GizmoOperateDirection
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
