namespace SylaTec.LO
{
    /// <summary>
    /// The scale from a slide element's size to the pixel size its picture is rendered at.
    /// </summary>
    public static class UnitConverter
    {
        public const float ImageDpiRatio = 1f;
    }
}
