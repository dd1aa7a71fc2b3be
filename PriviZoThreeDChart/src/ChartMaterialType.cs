namespace PriviZo.ThreeDChart
{
    public enum ChartMaterialType
    {
        Pure,
        Color,
        Gradient,
        Texture,

        // The editor's names: one colour, and a textured (shader) material without colours.
        Single = Color,
        Shader = Texture
    }
}
