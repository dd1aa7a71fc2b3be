namespace PriviZo.ThreeDChart
{
    public enum ChartType
    {
        None,
        Histogram,
        Line,
        Pie,

        ChartColumn = Histogram,
        ChartLine = Line,
        ChartPie = Pie
    }
}
