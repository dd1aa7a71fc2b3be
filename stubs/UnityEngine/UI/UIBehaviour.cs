// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
