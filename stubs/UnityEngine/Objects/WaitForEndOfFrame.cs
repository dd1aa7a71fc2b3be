// Stand-in for Unity's engine (UnityEngine.dll): resumes a coroutine at the end of the frame.
namespace UnityEngine
{
    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
    }
}
