namespace PriviZo.FlyingText3D
{
    public enum LineSpacingFormat
    {
        Multiple,
        FixedValue
    }
}
