namespace PriviZo.ThreeDChart
{
    public enum PieChartType
    {
        NormalPieChartType,
        PaddingPieChartType
    }
}
