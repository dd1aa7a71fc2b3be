namespace PriviZo.PPTParse
{
    public class LOSlideBackgroundData : LOSlideItemData
    {
    }
}
