namespace SVGImporter
{
    /// <summary>
    /// Shape groups, by the groupId of Shape.json (Shape.GroupType casts it). The line and arrow
    /// group is named Line, Arrows and Spatials by its callers: one value.
    /// </summary>
    public enum ShapeTypeGroup
    {
        None = 0,
        Line = 1,
        line = Line,
        Rectangle = 2,
        Ellipse = 3,
        Arrows = Line,
        FormulaGroup = 5,
        FlowChart = 6,
        Callout = 7,
        Explosion = 8,
        DirectionIcon = 9,
        DecoratedImmobilizer = 10,
        Spatials = Line
    }
}
