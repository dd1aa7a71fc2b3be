// Stand-in for Unity's engine (UnityEngine.dll): a bundle manifest: each bundle's dependencies as its view entry lists them
// ("dependencies": {"bundle": ["dep", ...]}).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundleManifest : Object
    {
        Dictionary<string, object> dependencies = new Dictionary<string, object>();

        public string[] GetAllDependencies(string assetBundleName)
        {
            object deps;
            return dependencies.TryGetValue(assetBundleName, out deps) && deps is object[] ? ((object[])deps).Cast<string>().ToArray() : new string[0];
        }
    }
}
