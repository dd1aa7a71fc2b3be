namespace PriviZo.ThreeDChart
{
    public enum LineChartType
    {
        LineChart,
        NormalLineChart,
        StackLineChart
    }
}
