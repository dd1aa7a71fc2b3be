namespace PriviZo.PPTParse
{
    public class LOSlideDynamicNumberData : LOSlideItemData
    {
    }
}
