// Stand-in for Unity's engine (UnityEngine.dll): a legacy animation state (the scripts name no member of it).
namespace UnityEngine
{
    public partial class AnimationState
    {
    }
}
