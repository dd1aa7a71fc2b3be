// Stand-in for MotionFramework (MotionFramework.Resource). FileOeration.cs (GalroRo/) imports the namespace and calls
// none of its members, so it holds no public type: this one only makes the namespace exist.
namespace MotionFramework.Resource
{
    internal static class NamespaceMarker
    {
    }
}
