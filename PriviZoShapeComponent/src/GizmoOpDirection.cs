namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// Handles around the bounding box. None comes last, so it is not the default value zero.
    /// </summary>
    public enum GizmoOpDirection
    {
        UpperLeft,   //左上角点
        UpperCenter, //顶部中点
        UpperRight,  //右上角
        LowerCenter, //底部中点
        LowerLeft,   //左下角
        MiddleLeft,  //中点左
        LowerRight,  //右下角
        MiddleRight, //中点右
        MiddleForward,    //中点近 
        MiddleBackward,   //中点远
        None,       //为空
    }
}
