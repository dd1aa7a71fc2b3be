namespace PriviZo.PPTParse
{
    public class LOSlideAudioData : LOSlideItemData
    {
    }
}
