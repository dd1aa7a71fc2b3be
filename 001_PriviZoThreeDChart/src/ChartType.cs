namespace PriviZo.ThreeDChart
{
    public enum ChartType
    {
        None,
        Histogram,
        Line,
        Pie
    }
}
