namespace PriviZo.PPTParse
{
    /// <summary>
    /// A dynamic number the editor saved in the slide (NdE3dStr).
    /// </summary>
    public class LOSlideDynamicNumberData : LOSlideItemData
    {
    }
}
