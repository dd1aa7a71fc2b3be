namespace PriviZo.PPTParse
{
    public class LOSlideModelData : LOSlideItemData
    {
    }
}
