// The project's own PriviZo.Panorama.Common namespace, which no file of the first commit holds. FileOeration.cs
// (GalroRo/) imports it and calls none of its members, so it holds no public type: this one only makes the
// namespace exist.
namespace PriviZo.Panorama.Common
{
    internal static class NamespaceMarker
    {
    }
}
