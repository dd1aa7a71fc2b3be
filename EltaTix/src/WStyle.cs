namespace EltaTix
{
    /// <summary>
    /// 窗口样式
    /// </summary>
    public enum WStyle
    {
        Normal,
        Max,
        Min,
        SW_MINIMIZE = Min,
        Fullscreen,
        White_3D,
    }
}
