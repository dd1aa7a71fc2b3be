// The project's own glTF namespace, which no file of the first commit holds. UIChartTemplateItem.cs (EltaTix/)
// imports it and calls none of its members, so it holds no public type: this one only makes the namespace exist.
namespace ndGLTF2
{
    internal static class NamespaceMarker
    {
    }
}
