namespace PriviZo.PPTParse
{
    public class LOSlideTableData : LOSlideItemData
    {
    }
}
