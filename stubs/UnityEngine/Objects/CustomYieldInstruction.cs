// Stand-in for Unity's engine (UnityEngine.dll): a wait a coroutine checks each frame until keepWaiting is false.
namespace UnityEngine
{
    public abstract partial class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }
}
