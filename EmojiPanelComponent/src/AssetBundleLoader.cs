/*
 * Loads Unity AssetBundles from a configured folder through one shared, lazily created instance,
 * caching each bundle by path and counting references to it. LoadAseets builds the bundle key from
 * a name plus a suffix and calls LoadAB. LoadAB reads the manifest once and recursively loads
 * every dependency before the bundle itself. LoadAseets then takes the asset out and calls
 * UnLoadAssets to drop the reference it just added. Release unloads every cached bundle and clears
 * the shared instance, so the next Instance access starts a new one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// denpendence: UnityEngine
namespace EmojiPanelComponent
{
	public class AssetBundleLoader 
	{
		#region 属性
		//单例
		private static AssetBundleLoader _instance;
		public static AssetBundleLoader Instance
		{
			get
			{
				// Created on first access, and created again after Release has set it back to
				// null.
				if (_instance == null)
				{
					_instance = new AssetBundleLoader();
				}

				return _instance;
			}
		}

		//AB包对象
		private Dictionary<string, AssetBundle> _dicAssetBundle = new Dictionary<string, AssetBundle>();

		//依赖包
		private Dictionary<string, int> _dicDependencies = new Dictionary<string, int>();

		//记录加载的Manifest包文件包含依赖包列表信息
		private AssetBundleManifest manifest = null;

		#endregion

		#region 方法
		public AssetBundleLoader()
		{
        }

		/// <summary>
		/// 清除AB包，卸载AB包
		/// </summary>
		public void Release()
		{
            if (null == _instance)
            {
                return;
            }

            if (_instance != null)
            {
                //清空Ab包内存
                if (_dicAssetBundle != null)
                {
                    foreach (AssetBundle ab in _dicAssetBundle.Values)
                    {
                        if (ab != null)
                        {
                            // Unload(true) also destroys objects already loaded from the bundle,
                            // so assets handed out earlier stop being usable.
                            ab.Unload(true);
                        }
                    }
                }
                _instance = null;
            }
        }

		/// <summary>
		/// 同步加载AB包的方法
		/// </summary>
		/// <param name="abPath"></param>
		/// <returns></returns>
		public AssetBundle LoadAB(string abPath)
		{
            //判断AB包是否加载过
            if (_dicAssetBundle.ContainsKey(abPath))
            {
                //增加一个索引
                _dicDependencies[abPath]++;
                // A repeat request returns the cached bundle; its count was raised just above, so
                // one more decrement is needed before it is unloaded.
                return _dicAssetBundle[abPath];
            }

            _dicDependencies[abPath] = 1;

            //没有记录过，我们才去进行加载
            if (manifest == null)
            {
                AssetBundle ab = AssetBundle.LoadFromFile(
                    AssetBundleConfig.ASSETBUNDLE_PATH + AssetBundleConfig.ASSETBUNDLE_FILENAM);
                // The manifest bundle is opened only to read its manifest object, then unloaded
                // with false so the manifest stays usable.
                manifest = (AssetBundleManifest)ab.LoadAsset("AssetBundleManifest");
                ab.Unload(false);
            }
            
            if (manifest != null)
            {
                // GetAllDependencies lists direct and indirect dependencies, and each gets its own
                // count through LoadAB; UnLoadAssets lowers only the main bundle's count, so
                // dependencies stay cached until Release.
                string[] strs = manifest.GetAllDependencies(abPath);
                //加载依赖包
                for (int i = 0; i < strs.Length; ++i)
                {
                    LoadAB(strs[i]);
                }
                
                _dicAssetBundle[abPath] = (AssetBundle.LoadFromFile(
                        AssetBundleConfig.ASSETBUNDLE_PATH + abPath));
                return _dicAssetBundle[abPath];
            }
            
            return null;
        }

        // $BD229814$ Util
        public string CutOutRealName(string str)
        {
            if (!str.Contains("/"))
            {
                return str;
            }

            // Example: "emoji/faces/smile" gives "smile"; a name without a slash is returned
            // unchanged.
            return str.Substring(str.LastIndexOf('/')+1);
        }

        /// <summary>
        /// 根据AB包名和资源名 获取对应的资源
        /// </summary>
        /// <typeparam name="?"></typeparam>
        /// <param name="abName"></param>
        /// <param name="_path"></param>
        /// <returns></returns>
        public T LoadAseets<T>(string abName, string _path, Action<T> callback = null) where T : UnityEngine.Object
        {
            string path = CutOutRealName(_path);
            string key = abName + AssetBundleConfig.SUFFIX ;
            UnityEngine.Debug.Log("## Uni Output ## cls:AssetBundleLoader func:LoadAseets info: ab Name " + path);
            UnityEngine.Debug.Log("## Uni Output ## cls:AssetBundleLoader func:LoadAseets info: ab Path " + key);

            LoadAB(key);
            if (_dicAssetBundle.ContainsKey(key) && _dicAssetBundle[key] != null)
            {
                // Trace of a first call: LoadAB sets the count to 1, then UnLoadAssets brings it
                // to 0 and unloads the bundle with false, so obj survives but the next call reads
                // the file again.
                T obj = _dicAssetBundle[key].LoadAsset<T>(path);
                //释放资源
                UnLoadAssets(abName);
                if (callback != null)
                {
                    callback(obj);
                }

                return obj;
            }

            // Reached when no bundle could be loaded for the key; the callback is not called in
            // this case.
            Debug.LogError("ab包或里面资源不存在" + abName);
            return null;
        }

        //卸载资源
        private void UnLoadAssets(string abName)
        {
            // The suffix is appended here as well, so the key matches the one LoadAseets used.
            abName = abName + AssetBundleConfig.SUFFIX;
            if (_dicDependencies.ContainsKey(abName))
            {
                //资源的依赖项减1
                _dicDependencies[abName]--;

                //依赖项为0，就可以释放掉
                if (_dicDependencies[abName] == 0 && _dicAssetBundle.ContainsKey(abName))
                {
                    //卸载掉资源
                    AssetBundle ab = _dicAssetBundle[abName];
                    // The bundle is removed only when its count reaches zero; unloading with false
                    // keeps assets already taken from it alive.
                    _dicAssetBundle.Remove(abName);
                    //对象卸载
                    ab.Unload(false);
                    //移除掉记录项
                    _dicDependencies.Remove(abName);
                }
            }
        }
        #endregion 
    }
}
