// The project's own NSVGImporter.Common namespace, which no file of the first commit holds. 008's ItemShape2D.cs
// and 011's InsertMenuBar.cs import it and call none of its members, so it holds no public type: this one only
// makes the namespace exist.
namespace NSVGImporter.Common
{
    internal static class NamespaceMarker
    {
    }
}
