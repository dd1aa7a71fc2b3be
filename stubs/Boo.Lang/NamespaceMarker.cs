// Stand-in for Boo.Lang, the Boo runtime that Unity shipped. The editor's AppManager.ModulesAndStartup.cs imports the namespace and
// calls none of its members, so it holds no public type: this one only makes the namespace exist.
namespace Boo.Lang
{
    internal static class NamespaceMarker
    {
    }
}
