// Stand-in for the SkiaSharp Unity extensions (DrewCarlson.SkiaSharp.UnityExtensions). The editor's AppManager.ModulesAndStartup.cs
// imports this namespace and its .Shared one and calls none of their members, so they hold no public type and
// nothing is handed on to SkiaSharp: this only makes the namespace exist.
namespace DrewCarlson.SkiaSharp.UnityExtensions
{
    internal static class NamespaceMarker
    {
    }
}
