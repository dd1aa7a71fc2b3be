// Stand-in for TriLib (model import): the library's namespaces that the editor's AppManager imports. No file
// calls anything of them, so each holds only this internal marker.
namespace TriLib
{
    internal static class NamespaceMarker { }
}

namespace AssimpTriLib
{
    internal static class NamespaceMarker { }
}
