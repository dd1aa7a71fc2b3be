// Stand-in for UnityAsyncAwaitUtil. The editor's AppManager.ModulesAndStartup.cs imports the namespace and calls none of its members
// (no await of a Unity instruction), so it holds no public type: this one only makes the namespace exist.
namespace UnityAsyncAwaitUtil
{
    internal static class NamespaceMarker
    {
    }
}
