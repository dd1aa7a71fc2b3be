// Stand-in for Unity's engine (UnityEngine.dll): the base of what a coroutine can wait for.
namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }
}
