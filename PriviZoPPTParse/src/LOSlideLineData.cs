namespace PriviZo.PPTParse
{
    public class LOSlideLineData : LOSlideItemData
    {
    }
}
