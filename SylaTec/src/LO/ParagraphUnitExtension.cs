namespace SylaTec.LO
{
    /// <summary>
    /// ParagraphUnitConverter's conversions called on the value, as the paragraph dialog writes
    /// them.
    /// </summary>
    public static class ParagraphUnitExtension
    {
        public static float CentimeterToPixel(this float val)
        {
            return ParagraphUnitConverter.CentimeterToPixel(val);
        }

        public static float PixelToCentimeter(this float val)
        {
            return ParagraphUnitConverter.PixelToCentimeter(val);
        }

        public static float PoundToPixel(this float val)
        {
            return ParagraphUnitConverter.PoundToPixel(val);
        }

        public static float PixelToPound(this float val)
        {
            return ParagraphUnitConverter.PixelToPound(val);
        }
    }
}
