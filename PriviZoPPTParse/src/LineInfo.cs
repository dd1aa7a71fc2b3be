namespace PriviZo.PPTParse
{
    /// <summary>
    /// The outline of a slide element as the parser reads it: kind, width, color, dash style and
    /// the caps at both ends.
    /// </summary>
    public class LineInfo
    {
        public enum LineType
        {
            Null,
            No,
            Single,
            Gradient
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
            LongFlatShortFlatTwoFlat
        }

        public LineType type;
        public float width;
        public ColorInfo colorInfo = new ColorInfo();
        public DashType dash;
        public LineCapInfo startCap = new LineCapInfo();
        public LineCapInfo endCap = new LineCapInfo();
    }
}
