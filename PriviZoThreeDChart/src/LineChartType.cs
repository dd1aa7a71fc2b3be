namespace PriviZo.ThreeDChart
{
    public enum LineChartType
    {
        LineChart3D,
        NormalLineChart,
        StackLineChart
    }
}
