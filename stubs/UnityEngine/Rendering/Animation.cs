// Stand-in for Unity's engine (UnityEngine.dll): a legacy animation component (the scripts only look it up; nothing is animated).
namespace UnityEngine
{
    public partial class Animation : Behaviour
    {
    }
}
