namespace NSVGImporter.Data
{
    /// <summary>
    /// Arrow heads of a line's two ends, by the ids of ShapeArrow.json (ShapeInfo casts them).
    /// </summary>
    public enum ShapeArrowType
    {
        None = 0,
        Arrow = 1,
        Ellipse = 2,
        Diamond = 3,
        BACK_NULL = 4,
        BACK_ARROW = 5,
        BACK_TRIANGLE = 6,
        BACK_DIAMOND = 7,
        FRONT_NULL = 8,
        FRONT_ARROW = 9,
        FRONT_TRIANGLE = 10,
        FRONT_DIAMOND = 11,
        right_straight = 12,
        right_arrow = 13,
        right_square = 14,
        right_diamond = 15
    }
}
