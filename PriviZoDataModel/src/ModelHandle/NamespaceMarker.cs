// The project's own PriviZo.DataModel.ModelHandle namespace, which no file of the first commit holds.
// ItemDataVideo.cs (PriviZoMediaComponent/) imports it and calls none of its members, so it holds no public
// type: this one only makes the namespace exist.
namespace PriviZo.DataModel.ModelHandle
{
    internal static class NamespaceMarker
    {
    }
}
