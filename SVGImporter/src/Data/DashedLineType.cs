namespace SVGImporter.Data
{
    /// <summary>
    /// Dash presets, by the ids of DashedConfig.json; lower-case names are the editor's, the others
    /// PowerPoint import's.
    /// </summary>
    public enum DashedLineType
    {
        Solid = 0,
        solid = Solid,
        Dot = 1,
        dot = Dot,
        Dash = 2,
        dash = Dash,
        dashDot = 3,
        LongDash = 4,
        longDash = LongDash,
        LongDashDot = 5,
        longDashDot = LongDashDot,
        lashDotDot = 6,
        dash_1_2 = 7,
        ShortDash = 8,
        WideDash = 9,
        WideDashSquare = 10,
        LongDashSquare = 11
    }
}
