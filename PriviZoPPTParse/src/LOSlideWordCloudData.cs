namespace PriviZo.PPTParse
{
    /// <summary>
    /// A word cloud the editor saved in the slide (NdE3dStr).
    /// </summary>
    public class LOSlideWordCloudData : LOSlideItemData
    {
    }
}
