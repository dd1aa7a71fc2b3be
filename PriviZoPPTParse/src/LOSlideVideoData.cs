namespace PriviZo.PPTParse
{
    public class LOSlideVideoData : LOSlideItemData
    {
    }
}
