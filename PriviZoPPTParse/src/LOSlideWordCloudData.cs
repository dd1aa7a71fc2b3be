namespace PriviZo.PPTParse
{
    public class LOSlideWordCloudData : LOSlideItemData
    {
    }
}
