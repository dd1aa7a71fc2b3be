namespace PriviZo.PPTParse
{
    public class LOSlideActionData : LOSlideItemData
    {
    }
}
