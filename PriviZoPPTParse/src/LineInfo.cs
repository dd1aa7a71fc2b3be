namespace PriviZo.PPTParse
{
    /// <summary>
    /// An element's or a text's outline: none, one colour or a gradient, and its dashes.
    /// </summary>
    public class LineInfo
    {
        public enum LineType
        {
            No,
            Single,
            Gradient,
        }

        public enum DashType
        {
            Solid,
            ShortLineTwo,
            TwoWideTwoFlat,
            TwoWideOneFlat,
            TwoWideOneFlatTwoFlat,
            LongShort,
            LongFlatShortFlat,
            LongFlatShortFlatTwoFlat,
        }

        public LineType type;
        public DashType dashType;
        public ColorInfo colorInfo = new ColorInfo();
        public GradientInfo gradientInfo = new GradientInfo();
        public float width;
    }
}
