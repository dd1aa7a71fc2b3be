namespace PriviZo.FlyingText3D
{
    public enum LineSpacingFormat
    {
        Multiple,
        FixedValue,
        Single,
        OneAndAHalf,
        Double,
        Triple,
        AbsoluteValue = FixedValue,
        Coefficient = Multiple
    }
}
