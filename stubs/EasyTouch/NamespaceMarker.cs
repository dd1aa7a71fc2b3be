// Stand-in for EasyTouch (EasyTouchNamespace). The editor's image-cut menu items import the namespace and call none of
// its members, so it holds no public type: this one only makes the namespace exist.
namespace EasyTouchNamespace
{
    internal static class NamespaceMarker
    {
    }
}
