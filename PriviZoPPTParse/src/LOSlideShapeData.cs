namespace PriviZo.PPTParse
{
    public class LOSlideShapeData : LOSlideItemData
    {
    }
}
