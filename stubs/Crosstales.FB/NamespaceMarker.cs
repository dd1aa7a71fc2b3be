// Stand-in for crosstales' File Browser (Crosstales.FB). The editor's AppManager.ModulesAndStartup.cs imports the namespace and calls
// none of its members (no file browser is opened through it), so it holds no public type: this one only makes
// the namespace exist.
namespace Crosstales.FB
{
    internal static class NamespaceMarker
    {
    }
}
