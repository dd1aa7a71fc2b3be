// Stand-in for Unity's engine (UnityEngine.dll): the (already finished) load of an asset bundle.
namespace UnityEngine
{
    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
