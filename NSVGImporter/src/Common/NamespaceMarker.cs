// The project's own NSVGImporter.Common namespace, which no file of the first commit holds. ItemShape2D.cs
// (PriviZoShapeComponent/) and InsertMenuBar.cs (EltaTix/) import it and call none of its members, so it holds
// no public type: this one only makes the namespace exist.
namespace NSVGImporter.Common
{
    internal static class NamespaceMarker
    {
    }
}
