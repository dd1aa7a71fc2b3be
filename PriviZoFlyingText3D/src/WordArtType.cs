namespace PriviZo.FlyingText3D
{
    public enum WordArtType
    {
        None,
        Magma,
        ElementText,
        NoOp
    }
}
