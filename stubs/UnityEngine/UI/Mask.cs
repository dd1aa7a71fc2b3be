// Stand-in for Unity's engine (UnityEngine.dll): Mask, clipping its children to its graphic (nothing is drawn)
namespace UnityEngine.UI
{
    public partial class Mask : UnityEngine.EventSystems.UIBehaviour
    {
    }
}
