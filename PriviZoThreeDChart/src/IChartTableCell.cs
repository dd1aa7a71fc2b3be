namespace PriviZo.ThreeDChart
{
    public interface IChartTableCell
    {
    }
}
