// Stand-in for Unity's engine (UnityEngine.dll): skeleton, members to come
namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : System.IDisposable
    {
        public void Dispose() { }
    }
}
