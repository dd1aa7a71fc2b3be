namespace PriviZo.PPTParse
{
    public class LOSlideComboData : LOSlideItemData
    {
    }
}
