// Stand-in for Unity's engine (UnityEngine.dll): a wind zone component (nothing is simulated).
namespace UnityEngine
{
    public partial class WindZone : Component
    {
    }
}
