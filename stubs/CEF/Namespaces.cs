// Stand-in for the Chromium embedding (CEF web plugin): the native-bridge and plugin namespaces that the
// project's files import. Their files call nothing of them, so each holds only this internal marker.
namespace NativeCef
{
    internal static class NamespaceMarker { }
}

namespace NdWebPlugin
{
    internal static class NamespaceMarker { }
}
