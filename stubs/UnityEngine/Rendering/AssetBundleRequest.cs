// Stand-in for Unity's engine (UnityEngine.dll): the (already finished) load of assets from a bundle.
namespace UnityEngine
{
    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }

        public Object[] allAssets { get; internal set; }
    }
}
