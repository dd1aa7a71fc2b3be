namespace PriviZo.FlyingText3D
{
    public enum Justify
    {
        None,
        Left,
        Center,
        Right,
        Block,
        Stretch
    }
}
