namespace PriviZo.FlyingText3D
{
    public enum TextDirection
    {
        Horizontal,
        Vertical,
        Accumulation,
        Rotate90,
        Rotate270
    }
}
