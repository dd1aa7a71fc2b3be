namespace PriviZo.FlyingText3D
{
    public enum Justify
    {
        None,
        Left,
        Center,
        Right,
        Block,
        Stretch,
        Justify = Block,
        Full = Stretch,
        // The chart's names for a centred line
        CENTER = Center,
        Centering = Center,
        Top = Center
    }
}
