namespace PriviZo.PPTParse
{
    public class LOSlideItemData
    {
    }
}
