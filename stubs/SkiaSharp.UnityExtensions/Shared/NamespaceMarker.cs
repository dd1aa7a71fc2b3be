// Stand-in for the SkiaSharp Unity extensions (DrewCarlson.SkiaSharp.UnityExtensions.Shared). The
// editor's AppManager.ModulesAndStartup.cs imports the namespace and calls none of its members: this only makes the namespace exist.
namespace DrewCarlson.SkiaSharp.UnityExtensions.Shared
{
    internal static class NamespaceMarker
    {
    }
}
