// Stand-in for Unity's engine (UnityEngine.dll): network reachability
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }
}
