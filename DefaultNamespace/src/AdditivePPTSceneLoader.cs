using System.Collections;
using System.IO;
using UnityEngine;

namespace DefaultNamespace
{
    public static class AdditivePPTSceneLoader
    {
        /// <summary>
        /// Loads the bundle path/name and instantiates each of its prefabs: the callback gets 0,
        /// the bundle name and the new objects, or -1, the error and no objects.
        /// </summary>
        public static IEnumerator AsyncLoadSceneFromAB(string path, string name, System.Action<int, string, GameObject[]> callback)
        {
            var request = AssetBundle.LoadFromFileAsync(Path.Combine(path, name));
            yield return request;
            var bundle = request.assetBundle;
            if (bundle == null)
            {
                callback?.Invoke(-1, "load scene part failed: " + name, new GameObject[0]);
                yield break;
            }
            var prefabs = bundle.LoadAllAssets<GameObject>();
            var objs = new GameObject[prefabs.Length];
            for (int i = 0; i < prefabs.Length; i++)
            {
                objs[i] = Object.Instantiate(prefabs[i]);
            }
            bundle.Unload(false);
            callback?.Invoke(0, name, objs);
        }
    }
}
