/*
 * Loads asset bundles from file paths and pulls GameObjects or typed assets out of them, caching
 * each bundle in a static dictionary keyed by path so a path is opened once. The Instance getter
 * creates the dictionary through Initilize before the first instance, and the path-based loaders
 * use that dictionary. Destroy unloads every cached bundle and empties the cache. Path-based loads
 * call Resources.UnloadUnusedAssets afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace PriviZo.ShapeComponent {
	/// <summary>
	/// 读取assetbundle 
	/// </summary>
	class AssetBundleLoader {
		public static AssetBundleLoader _instance;
		public static AssetBundleLoader Instance {
			get {
				if (_instance == null) {
					// Initilize replaces the dictionary, so another call would drop cached bundle
					// references without unloading them.
					Initilize();
					_instance = new AssetBundleLoader();
				}
				return _instance;
			}
		}
		public static Dictionary<string, AssetBundle> AssetCacheDic;
		/// <summary>
		/// Load AssetBundle with path 
		/// </summary>
		public AssetBundle LoadAssetBundle(string path) {
			AssetBundle ab = null;
			if (AssetCacheDic!= null && AssetCacheDic.ContainsKey(path)) {
				ab = AssetCacheDic[path];
			} else {
				ab = AssetBundle.LoadFromFile(path);
				// A failed LoadFromFile returns null and that null is cached, so later calls for
				// the same path return null without retrying.
				AssetCacheDic.Add(path, ab);
			}

			// The AsyncOperation this returns is not awaited; unloading continues in the
			// background.
			Resources.UnloadUnusedAssets();
			return ab;
		}

		/// <summary>
		/// 读取AssetBundle中的GameObject
		/// </summary>
		/// <param name="ab"></param>
		/// <param name="name">请注意大小写匹配</param>
		/// <returns></returns>
		public GameObject LoadGObjFromAB(AssetBundle ab, string name, bool bInit = true) {
			GameObject go = null;
			if (ab != null) {
				GameObject anime = (GameObject)ab.LoadAsset(name);
				if (anime == null) {
					Debug.Log("## Uni Output Dev ## cls:AssetBundleLoader func:LoadAssetBundle info: load objs from assetbundle fail !! ");
					return null;
				} else {
					// With bInit false, the asset from the bundle itself is returned rather than a
					// new scene instance.
					if (bInit) {
						go = MonoBehaviour.Instantiate(anime);
					} else {
						go = anime;
					}
				}
			}
			return go;
		}

		/// <summary>
		/// 加载AssetBundle里面要用到的资源（包含各种ICON文件、视频文件、音频文件等）
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ab"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		public T LoadObjFromAB<T>(AssetBundle ab, string name) where T : Object {
			T t = null;
			if (ab != null) {
				t = ab.LoadAsset<T>(name);
				if (t == null) {
					Debug.Log("## Uni Output Dev ## cls:AssetBundleLoader func:LoadAssetBundle info: load objs from assetbundle fail !! ");
					return t;
				}
			}
			return t;
		}
		/// <summary>
		/// 读取AssetBundle中的GameObject
		/// </summary>
		/// <param name="path"></param>
		/// <param name="objName"></param>
		/// <param name="bInit"></param>
		/// <returns></returns>
		public GameObject LoadGObjFromAB(string path, string objName, bool bInit = true) {
			GameObject go = null;

			AssetBundle ab = null;

			if (AssetCacheDic != null && AssetCacheDic.ContainsKey(path)) {
				ab = AssetCacheDic[path];
			} else {
				ab = AssetBundle.LoadFromFile(path);
				// As in LoadAssetBundle, a null bundle is cached before the null check below.
				AssetCacheDic.Add(path, ab);
			}

			if (ab == null) {
				Debug.Log("## Uni Output Dev ## cls:AssetBundleLoader func:LoadAssetBundle info: load assetbundle fail !! ");
				return null;
			}

			GameObject anime = (GameObject)ab.LoadAsset(objName);
			if (anime == null) {
				Debug.Log("## Uni Output Dev ## cls:AssetBundleLoader func:LoadAssetBundle info: load objs from assetbundle fail !! ");
				return null;
			} else {
				if (bInit) {
					go = MonoBehaviour.Instantiate(anime);
				} else {
					go = anime;
				}
			}

			Resources.UnloadUnusedAssets();
			return go;
		}

		/// <summary>
		/// 加载AssetBundle中封装的资源(也包含视频 文本)
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="path"></param>
		/// <param name="objName"></param>
		/// <returns></returns>
		public T LoadObjFromAB<T>(string path,string objName) where T : Object {
			T t;

			AssetBundle ab = null;
			if (AssetCacheDic != null && AssetCacheDic.ContainsKey(path)) {
				ab = AssetCacheDic[path];
			} else {
				ab = AssetBundle.LoadFromFile(path);
				// Unlike the other path loaders, this one caches only a successfully opened bundle
				// and skips caching when the dictionary does not exist.
				if (ab != null && AssetCacheDic != null)
					AssetCacheDic.Add(path, ab);
			}

			if (ab == null) {
				Debug.Log("## Uni Output Dev ## cls:AssetBundleLoader func:LoadAssetBundle info: load assetbundle fail !! ");
				return null;
			}
			t = ab.LoadAsset<T>(objName);
			if (t == null) {
				Debug.Log("## Uni Output Dev ## cls:AssetBundleLoader func:LoadAssetBundle info: load objs from assetbundle fail !! ");
				return null;
			}
			// Not reached when the asset lookup fails, since that case returns early.
			Resources.UnloadUnusedAssets();
			return t;
		}
		public static void Initilize() {
			AssetCacheDic= new Dictionary<string, AssetBundle>();
		}

		public void Destroy() {
			if (AssetCacheDic != null) {
				// Unload(true) also unloads assets already loaded from each bundle; _instance
				// itself is kept.
				foreach (string key in AssetCacheDic.Keys) {
					if (AssetCacheDic[key] != null)
						AssetCacheDic[key].Unload(true);
				}
				AssetCacheDic.Clear();
			}
		}
	}
}
