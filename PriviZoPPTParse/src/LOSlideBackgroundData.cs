namespace PriviZo.PPTParse
{
    /// <summary>
    /// The slide's background.
    /// </summary>
    public class LOSlideBackgroundData : LOSlideItemData
    {
    }
}
