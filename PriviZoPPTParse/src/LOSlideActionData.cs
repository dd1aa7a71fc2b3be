namespace PriviZo.PPTParse
{
    /// <summary>
    /// An action button of the slide.
    /// </summary>
    public class LOSlideActionData : LOSlideItemData
    {
    }
}
