namespace SylaTec
{
    /// <summary>
    /// The shape component's bundle loader under the editor core's name: bundles are cached by
    /// path.
    /// </summary>
    class AssetBundleLoader : PriviZo.ShapeComponent.AssetBundleLoader
    {
    }
}
