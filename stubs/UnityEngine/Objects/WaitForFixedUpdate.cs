// Stand-in for Unity's engine (UnityEngine.dll): resumes a coroutine after the next fixed update.
namespace UnityEngine
{
    public sealed partial class WaitForFixedUpdate : YieldInstruction
    {
    }
}
