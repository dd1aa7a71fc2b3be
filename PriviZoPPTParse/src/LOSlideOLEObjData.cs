namespace PriviZo.PPTParse
{
    public class LOSlideOLEObjData : LOSlideItemData
    {
    }
}
