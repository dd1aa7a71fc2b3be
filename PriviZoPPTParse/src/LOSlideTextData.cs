namespace PriviZo.PPTParse
{
    public class LOSlideTextData : LOSlideItemData
    {
    }
}
