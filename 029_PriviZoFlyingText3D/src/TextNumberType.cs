namespace PriviZo.FlyingText3D
{
    public enum TextNumberType
    {
        None
    }
}
