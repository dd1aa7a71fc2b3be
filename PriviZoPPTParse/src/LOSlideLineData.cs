namespace PriviZo.PPTParse
{
    /// <summary>
    /// A line or connector.
    /// </summary>
    public class LOSlideLineData : LOSlideItemData
    {
    }
}
