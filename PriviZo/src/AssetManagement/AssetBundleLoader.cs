namespace PriviZo.AssetManagement
{
    /// <summary>
    /// The shape component's bundle loader under this namespace's name: bundles are cached by path.
    /// </summary>
    class AssetBundleLoader : PriviZo.ShapeComponent.AssetBundleLoader
    {
    }
}
