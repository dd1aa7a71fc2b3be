namespace PriviZo.PPTParse
{
    /// <summary>
    /// A 3D model the editor saved in the slide (NdE3dStr).
    /// </summary>
    public class LOSlideModelData : LOSlideItemData
    {
    }
}
