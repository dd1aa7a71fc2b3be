// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.UI
{
    public partial class LayoutElement : UnityEngine.EventSystems.UIBehaviour
    {
    }
}
