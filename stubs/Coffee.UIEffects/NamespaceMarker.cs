// Stand-in for UIEffects (Coffee.UIEffects). The editor's FormMouseCursor.cs imports the namespace and calls none of
// its members, so it holds no public type: this one only makes the namespace exist.
namespace Coffee.UIEffects
{
    internal static class NamespaceMarker
    {
    }
}
