// Stand-in for Unity's engine (UnityEngine.dll): a ping that sends nothing (the stand-in reaches no outside host), so it never completes, as an unanswered ping
namespace UnityEngine
{
    public sealed partial class Ping
    {
        public Ping(string address) { }

        public bool isDone { get { return false; } }

        public void DestroyPing() { }
    }
}
