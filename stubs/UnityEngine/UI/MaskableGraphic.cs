// Stand-in for Unity's engine (UnityEngine.dll): MaskableGraphic, a graphic a Mask can clip
namespace UnityEngine.UI
{
    public abstract partial class MaskableGraphic : Graphic
    {
    }
}
