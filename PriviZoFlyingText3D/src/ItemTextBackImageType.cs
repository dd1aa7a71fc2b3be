namespace PriviZo.FlyingText3D
{
    public enum ItemTextBackImageType
    {
        None,
        BG2D,
        BG3D
    }
}
