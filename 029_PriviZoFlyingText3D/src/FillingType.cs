namespace PriviZo.FlyingText3D
{
    public enum FillingType
    {
        TrueColor,
        Texture
    }
}
