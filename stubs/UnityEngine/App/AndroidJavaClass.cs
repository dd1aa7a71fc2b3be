// Stand-in for Unity's engine (UnityEngine.dll): of the Java classes, only the player class
// (com.unity3d.player.UnityPlayer) exists here, whose currentActivity is the app stand-in; any other throws.
namespace UnityEngine
{
    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(AndroidActivityStandIn.PlayerClass(className)) { }
    }
}
