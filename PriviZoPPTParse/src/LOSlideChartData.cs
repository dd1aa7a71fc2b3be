namespace PriviZo.PPTParse
{
    public class LOSlideChartData : LOSlideItemData
    {
    }
}
