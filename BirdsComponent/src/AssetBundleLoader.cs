/*
 * Loads AssetBundles from the StreamingAssets bundle folder through the lazily created Instance.
 * Each loaded bundle is cached by its relative path, along with a count of how often that path was
 * requested. On the first request for a path, LoadAB reads the manifest bundle once, loads every
 * dependency by calling itself, and then loads the bundle. LoadAseets appends the suffix to a
 * bundle name, reads one asset named by the last segment of the given path, and then calls
 * UnLoadAssets, which lowers the count and unloads the bundle at zero. Release unloads every
 * cached bundle and drops the singleton.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  ab = AssetBundle
/// </summary>
namespace BirdsComponent {
    public class AssetBundleLoader {

        #region prop
        private static AssetBundleLoader _instance;
        private AssetBundleManifest manifest;

        public static AssetBundleLoader Instance {
            get {
                if (_instance == null) {
                    _instance = new AssetBundleLoader();
                }
                return _instance;
            }
        }

        #endregion

        /// <summary>
        /// Bundles keyed by their path relative to ASSETBUNDLE_PATH, e.g.
        /// "birdsabasset.assetbundle".
        /// </summary>
        private Dictionary<string, AssetBundle> _dicAssetBundle = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Request count per path; dependencies that LoadAB loads are counted here too.
        /// </summary>
        private Dictionary<string, int> _dicDependencies = new Dictionary<string, int>();

        public AssetBundleLoader() {
        }

        #region private 释放AB
        /// <summary>
        /// Unload(true) also destroys objects loaded from these bundles. Clearing _instance makes
        /// the next Instance access build a fresh loader with empty dictionaries and no manifest.
        /// </summary>
        public void Release() {
            if (_instance == null) {
                return;
            }
            if (_instance != null) {
                if (_dicAssetBundle != null) {
                    foreach (var item in _dicAssetBundle.Values) {
                        if (item != null) {
                            item.Unload(true);
                        }
                    }
                }
                _instance = null;
            }
        }
        #endregion

        #region 加载AB包
        /// <summary>
        /// 加载所有的AB包
        /// </summary>
        /// <param name="abName"></param>
        public AssetBundle LoadAB(string abPath) {
            //查重
            //加载过这个AB包
            if (_dicAssetBundle.ContainsKey(abPath)) {
                //引用计数
                _dicDependencies[abPath]++;
                // A second request for the same path raises its count from 1 to 2 and returns the
                // cached bundle without touching disk.
                return _dicAssetBundle[abPath];
            } else {
                //第一次加载这个AB资源
                _dicDependencies[abPath] = 1;
                //初始化主资源文件
                if (manifest == null) {
                    // The manifest is read once from the bundle named ABAssets; Unload(false)
                    // frees that bundle but keeps the loaded manifest object usable.
                    var test = AssetBundle.LoadFromFile(AssetBundleConfig.ASSETBUNDLE_PATH + AssetBundleConfig.ASSETBUNDLE_FILENAM);
                    manifest = (AssetBundleManifest)test.LoadAsset("AssetBundleManifest");
                    test.Unload(false);
                }
                if (manifest != null) {
                    //找到依赖项
                    string[] dependences = manifest.GetAllDependencies(abPath);
                    //加载依赖项
                    for (int i = 0; i < dependences.Length; i++) {
                        //依赖项入队
                        LoadAB(dependences[i]);
                    }
                    //主项入队
                    _dicAssetBundle[abPath] = AssetBundle.LoadFromFile(AssetBundleConfig.ASSETBUNDLE_PATH + abPath);
                    //返回本次加载的目标AB包
                    return _dicAssetBundle[abPath];
                }
            }
            // Reached when no manifest was obtained; the count set above stays at 1 and no bundle
            // is cached.
            return null;
        }
        #endregion

        /// <summary>
        /// 分解真正文件名 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string CutOutRealName(string str) {
            // e.g. "Models/Birds/Crow" yields "Crow"; a name without a slash comes back unchanged.
            if (!str.Contains("/")) {
                return str;
            }
            return str.Substring(str.LastIndexOf('/') + 1);
        }

        #region 加载AB包中的资源
        /// <summary>
        /// 直接加载AB包中的资源
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="abName"></param>
        /// <param name="resName"></param>
        /// <returns></returns>
        public T LoadAseets<T>(string abName, string _path, System.Action<T> callback = null) where T : Object {
            // With abName "birdsabasset" and _path "Crow", this reads asset "Crow" from bundle
            // "birdsabasset.assetbundle".
            string _resName = CutOutRealName(_path);
            string _abPath = abName + AssetBundleConfig.SUFFIX;

            Debug.Log("## Uni Output ## cls:AssetBundleLoader func:LoadAseets info: ab Name " + _resName);
            Debug.Log("## Uni Output ## cls:AssetBundleLoader func:LoadAseets info: ab Path " + _abPath);

            LoadAB(_abPath);
            if (_dicAssetBundle.ContainsKey(_abPath) && _dicAssetBundle[_abPath] != null) {
                T asset = _dicAssetBundle[_abPath].LoadAsset<T>(_resName);
                // The asset is read before the count is lowered. On a first load the count drops
                // from 1 to 0, so the bundle is unloaded with Unload(false): the returned asset
                // stays alive, but the next call reloads the bundle from disk.
                UnLoadAssets(abName);

                // The callback runs synchronously with the same value that is returned, which is
                // null if the bundle lacks the asset.
                if (callback != null)
                    callback(asset);
                return asset;
            } else {
                Debug.LogError("ab包或里面资源不存在" + abName);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 释放加载的AB
        /// </summary>
        /// <param name="abName"></param>
        private void UnLoadAssets(string abName) {
            // Callers pass the bare bundle name; the suffix is added here so the key matches the
            // one LoadAseets used.
            abName = abName + AssetBundleConfig.SUFFIX;

            //发现有素材包的依赖关系
            if (_dicDependencies.ContainsKey(abName)) {

                _dicDependencies[abName]--;
                // At zero the bundle leaves both dictionaries; the counts of its dependencies are
                // not changed here.
                if (_dicDependencies[abName] == 0) { // 已经没有使用的地方引用了
                    if (_dicAssetBundle.ContainsKey(abName)) {
                        AssetBundle dependenceAsset = _dicAssetBundle[abName];
                        _dicAssetBundle.Remove(abName);
                        dependenceAsset.Unload(false);
                        _dicDependencies.Remove(abName);
                    }
                }
            }
        }
    }
}
