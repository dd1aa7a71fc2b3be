namespace PriviZo.PPTParse
{
    public class StyleChartProperties
    {
    }
}
