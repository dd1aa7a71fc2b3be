namespace PriviZo.PPTParse
{
    public class LOSlidePresentationNoteData : LOSlideItemData
    {
    }
}
