namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 删除线样式；STRIKE_LINE_TYPE_* 为导入报告使用的同一样式的名字
    /// </summary>
    public enum StrikeLineType
    {
        None,
        Single,
        Double,
        STRIKE_LINE_TYPE_NONE = None,
        STRIKE_LINE_TYPE_SINGLE_LINE = Single,
        STRIKE_LINE_TYPE_DOUBLE_LINE = Double
    }
}
