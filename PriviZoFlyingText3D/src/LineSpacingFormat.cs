namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 行距格式：单倍、1.5 倍、双倍、系数、三倍、固定值、多倍（段落对话框按这些数值存取）
    /// </summary>
    public enum LineSpacingFormat
    {
        Single,
        OneAndAHalf,
        Double,
        Coefficient,
        Triple,
        FixedValue,
        Multiple,
        AbsoluteValue = FixedValue
    }
}
