/*
 * Resolves an asset id to a load path and fetches text, textures or asset bundle contents through
 * an injected IAssetLoader, so that concurrent requests for the same path start only one
 * underlying load. Load maps the id to a path, picks a private loader method by ResType, and
 * unwraps bundle results to their first object. Each of the three private methods checks its
 * result cache first, then a dictionary of pending callbacks. The first requester registers its
 * callback and starts the load, and later requesters are chained onto the same delegate. The
 * loader's completion removes the pending entry and invokes every chained callback. Non-empty text
 * and non-null bundle results are cached, and ClearCache empties only those result caches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace drabeNia.Common
{
    /// <summary>
    /// 资源读取管理，资源都是只读的，一次读取之后就会缓存，缓存做的事情就是拦截第二次开始的读取请求
    /// </summary>
    public class AssetCacheManager : IAssetManager
    {
        string _platform;
        //底层的资源加载（提供资源读取接口，可以修改为windows、android不同平台做一套实现）
        IAssetLoader _loader;
        /// <summary>
        /// Optional; when null, Load derives the path from the id itself.
        /// </summary>
        ILocalPathFinder _pathFinder;
        //文本资源缓存
        readonly Dictionary<string, string> _textCacheDict = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by path while a text load is in flight. It holds every waiting callback combined
        /// into one multicast delegate, and the entry is removed as soon as the loader answers.
        /// </summary>
        readonly Dictionary<string, Action<string>> _textCompleteDict = new Dictionary<string, Action<string>>();

        readonly Dictionary<string, Texture2D> _assetTextureCacheDict = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Same in-flight role as the text dictionary, but for textures.
        /// </summary>
        readonly Dictionary<string, Action<Texture2D>> _textureCompleteDict = new Dictionary<string, Action<Texture2D>>();

        /// <summary>
        /// Holds bundle contents untyped as Object[]; LoadAssetBundle casts them back with as T[]
        /// when it serves a cached hit.
        /// </summary>
        readonly Dictionary<string, UnityEngine.Object[]> _assetCacheDict = new Dictionary<string, UnityEngine.Object[]>();
        readonly Dictionary<string, Action<UnityEngine.Object[]>> _assetBundleCompleteDict = new Dictionary<string, Action<UnityEngine.Object[]>>();

        public ILocalPathFinder finder
        {
            get { return _pathFinder; }
        }

        /// <summary>
        /// Every platform other than iOS, Android and WebGL gets the name windows.
        /// </summary>
        public AssetCacheManager(IAssetLoader loader, ILocalPathFinder pathFinder = null)
        {
            _loader = loader;
            _pathFinder = pathFinder;

            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    _platform = "IOS";
                    break;
                case RuntimePlatform.Android:
                    _platform = "android";
                    break;
                case RuntimePlatform.WebGLPlayer:
                    _platform = "web";
                    break;
                default:
                    _platform = "windows";
                    break;
            }
        }

        /// <summary>
        /// 加载入口
        /// </summary>
        public void Load(ResType resType, string guid, Action<object> completeCallback, Action<float> progressCallback = null)
        {
            // An empty id short-circuits with a null result, so callers still get their callback
            // even for bad input.
            if (string.IsNullOrEmpty(guid))
            {
                completeCallback?.Invoke(null);
                return;
            }

            // With a path finder, the id is resolved to a full path and backslashes become forward
            // slashes, so root\c.png becomes root/c.png. Without one, the id is cut at its first
            // dot, so c.png becomes c.
            var path = _pathFinder?.GetAssetPath(guid).Replace('\\', '/') ?? guid.Split('.')[0];

            Debug.Log($"## Uni Output ## cls:AssetCacheManager func:Load info: asset Path {path}");

            switch (resType)
            {
                case ResType.Texture2D:
                    //1、Texture
                    LoadTexture(path, (tex) => completeCallback?.Invoke(tex), progressCallback);
                    break;
                case ResType.GameObject:
                    //2、AssetBundle
                    LoadAssetBundle<GameObject>(path, (objs) =>
                    {
                        // Bundle-backed types hand back only the first loaded object, or null if
                        // the bundle yielded nothing.
                        completeCallback?.Invoke((objs != null && objs.Length > 0) ? objs[0] : null);
                    }, progressCallback);
                    break;
                case ResType.Shader:
                    LoadAssetBundle<Shader>(path, (objs) =>
                    {
                        completeCallback?.Invoke((objs != null && objs.Length > 0) ? objs[0] : null);
                    });
                    break;
                case ResType.AudioClip:
                    LoadAssetBundle<AudioClip>(path, (objs) =>
                    {
                        completeCallback?.Invoke((objs != null && objs.Length > 0) ? objs[0] : null);
                    }, progressCallback);
                    break;
                case ResType.TextAsset:
                case ResType.LOAD_CONF_JSON:
                    //3、Text
                    LoadText(path, (text) => completeCallback?.Invoke(text), progressCallback);
                    break;
                case ResType.Skybox:
                    LoadAssetBundle<Material>(path, (objs) =>
                    {
                        completeCallback?.Invoke((objs != null && objs.Length > 0) ? objs[0] : null);
                    });
                    break;
                case ResType.Flare:
                    LoadAssetBundle<Flare>(path, (objs) =>
                    {
                        completeCallback?.Invoke((objs != null && objs.Length > 0) ? objs[0] : null);
                    });
                    break;
                // Unsupported types are logged, and the callback is never invoked.
                default:
                    Debug.Log($"{resType} is not support");
                    break;
            }
        }

        private void LoadText(string resId, Action<string> completeCb, Action<float> progressCb = null)
        {
            if (string.IsNullOrEmpty(resId))
            {
                completeCb?.Invoke(null);
                return;
            }

            // Cache hits answer synchronously, before LoadText returns.
            if (_textCacheDict.ContainsKey(resId))
            {
                Debug.LogFormat("已加载过：{0}", resId);
                completeCb?.Invoke(_textCacheDict[resId]);
                return;
            }

            // A load for this path is already running, so the callback is chained onto that load's
            // delegate instead of starting a second load. A null completeCb combines harmlessly.
            if (_textCompleteDict.ContainsKey(resId))
            {
                Debug.LogFormat("正在加载：{0}", resId);
                _textCompleteDict[resId] += completeCb;
            }
            else
            {
                Debug.LogFormat("初次加载：{0}", resId);
                _textCompleteDict.Add(resId, completeCb);
                _loader.LoadText(resId, (res) =>
                {
                    var action = _textCompleteDict[resId];
                    // The pending entry is removed before any callback runs. A callback that asks
                    // for the same path again therefore goes through the cache or a fresh load,
                    // rather than being added to a delegate that has already been taken.
                    _textCompleteDict.Remove(resId);

                    // Null or empty text is not cached, so a later request retries the load.
                    if (!string.IsNullOrEmpty(res))
                        _textCacheDict.Add(resId, res);

                    action?.Invoke(res);
                }, progressCb);
            }
        }

        private void LoadTexture(string resId, Action<Texture2D> completeCb, Action<float> progressCb = null)
        {
            if (string.IsNullOrEmpty(resId))
            {
                completeCb?.Invoke(null);
                return;
            }

            if (_assetTextureCacheDict.ContainsKey(resId))
            {
                Debug.LogFormat("已加载过贴图:{0}", resId);
                completeCb(_assetTextureCacheDict[resId]);
                return;
            }

            if (_textureCompleteDict.ContainsKey(resId))
            {
                Debug.LogFormat("正在加载贴图：{0}", resId);
                _textureCompleteDict[resId] += completeCb;
            }
            else
            {
                Debug.LogFormat("初次加载贴图：{0}", resId);
                _textureCompleteDict.Add(resId, completeCb);
                _loader.LoadTexture(resId, (res) =>
                {
                    var action = _textureCompleteDict[resId];
                    _textureCompleteDict.Remove(resId);

                    // Every chained callback receives the same texture object, or null on failure.
                    action?.Invoke(res);
                }, progressCb);
            }
        }

        private void LoadAssetBundle<T>(string resId, Action<T[]> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(resId))
            {
                completeCb?.Invoke(null);
                return;
            }

            if (_assetCacheDict.ContainsKey(resId))
            {
                Debug.LogFormat("已加载过AssetBundle:{0}", resId);
                // A null or empty entry is dropped and this request starts a fresh load.
                if (_assetCacheDict[resId] == null || _assetCacheDict[resId].Length == 0)
                {
                    _assetCacheDict.Remove(resId);
                    Debug.LogError(string.Format("AssetBundle丢失：{0}", resId));
                    // The entry was just removed, so this recursive call falls through to the
                    // pending/start branch and does not recurse again.
                    LoadAssetBundle<T>(resId, completeCb, progressCb);
                }
                else
                {
                    completeCb(_assetCacheDict[resId] as T[]);
                }
            }
            else
            {
                // Wraps the typed callback so that callbacks with different T can share one
                // untyped multicast delegate for the same path.
                Action<UnityEngine.Object[]> completeAction = (obj) =>
                {
                    completeCb?.Invoke(obj as T[]);
                };

                if (_assetBundleCompleteDict.ContainsKey(resId))
                {
                    Debug.LogFormat("正在加载AssetBundle:{0}", resId);
                    _assetBundleCompleteDict[resId] += completeAction;
                }
                else
                {
                    Debug.LogFormat("初次加载AssetBundle:{0}", resId);
                    _assetBundleCompleteDict.Add(resId, completeAction);
                    _loader.LoadAssetBundle<T>(resId, (res) =>
                    {
                        var action = _assetBundleCompleteDict[resId];
                        _assetBundleCompleteDict.Remove(resId);

                        // A null result is the loader's failure signal; it is not cached, so later
                        // requests retry. A non-null array is stored as delivered.
                        if (res != null)
                            _assetCacheDict.Add(resId, res);

                        action?.Invoke(res);
                    }, progressCb);
                }
            }
        }


        /// <summary>
        /// Only completed results are dropped. In-flight loads keep their pending callbacks and
        /// still store their results when they finish.
        /// </summary>
        public void ClearCache()
        {
            _assetCacheDict.Clear();
            _assetTextureCacheDict.Clear();
            _textCacheDict.Clear();
        }
    }
}
