// Stand-in for Unity's engine (UnityEngine.dll): Java classes exist on Android only; on this Linux player creating one throws
namespace UnityEngine
{
    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
