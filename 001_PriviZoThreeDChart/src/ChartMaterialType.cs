namespace PriviZo.ThreeDChart
{
    public enum ChartMaterialType
    {
        Pure,
        Color,
        Gradient,
        Texture
    }
}
