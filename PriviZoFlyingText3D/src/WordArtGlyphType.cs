namespace PriviZo.FlyingText3D
{
    public enum WordArtGlyphType
    {
        None,
        Normal,
        Type3,
        Stroke3DMagma
    }
}
