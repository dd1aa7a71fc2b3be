namespace PriviZo.PPTParse
{
    public class LOSlideImageData : LOSlideItemData
    {
    }
}
