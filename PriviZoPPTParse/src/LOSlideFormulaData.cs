namespace PriviZo.PPTParse
{
    public class LOSlideFormulaData : LOSlideItemData
    {
    }
}
