namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 下划线样式；UNDERLINE_TYPE_* 为导入报告使用的同一样式的名字
    /// </summary>
    public enum UnderLineType
    {
        None,
        Normal,
        Double,
        Dash,
        DotDash,
        DotDotDash,
        Dotted,
        LongDash,
        Wave,
        WaveDouble,
        UNDERLINE_TYPE_NONE = None,
        UNDERLINE_TYPE_LINE = Normal,
        UNDERLINE_TYPE_DOUBLE_LINE = Double,
        UNDERLINE_TYPE_STROKE = Dash,
        UNDERLINE_TYPE_DOT_STROKE = DotDash,
        UNDERLINE_TYPE_DOUBLE_DOT_STROKE = DotDotDash,
        UNDERLINE_TYPE_DOT = Dotted,
        UNDERLINE_TYPE_LANG_STROKE = LongDash,
        UNDERLINE_TYPE_WAVE = Wave,
        UNDERLINE_TYPE_DOUBLE_WAVE = WaveDouble
    }
}
