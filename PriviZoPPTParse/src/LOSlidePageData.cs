namespace PriviZo.PPTParse
{
    public class LOSlidePageData : LOSlideItemData
    {
    }
}
