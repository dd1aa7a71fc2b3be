/*
 * Loads model files as asset bundles on the singleton's coroutine and merges requests for the same
 * path. The first request starts a load, and later ones made while it runs join its entry in
 * _loadPool. Progress, results and the final callback reach every request in that entry. The entry
 * is removed on completion, so a later request starts a fresh load. A missing file never enters
 * the pool; its callback runs at once with loadSuccess false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace PriviZo.Model
{
    internal class ThreedModelLoader : MonoSingletonBase<ThreedModelLoader>
    {
        /// <summary>
        /// 加载池
        /// </summary>
        private Dictionary<string, List<ModelLoadInfo>> _loadPool = new Dictionary<string, List<ModelLoadInfo>>();

        /// <summary>
        /// Each call builds its own ModelLoadInfo, so each caller later receives its own copy of
        /// the main asset.
        /// </summary>
        public void LoadModel(string filePath, UnityAction<float> progressAction, UnityAction<ModelLoadInfo> completeCallback)
        {
            var info = new ModelLoadInfo();
            info.filePath = filePath;
            info.loadSuccess = false;
            info.completeAction = completeCallback;
            info.progressAction = progressAction;

            if (System.IO.File.Exists(filePath))
            {
                // The path is already loading, so the request only joins the pool list and waits
                // for that load.
                if (_loadPool.ContainsKey(filePath))
                {
                    _loadPool[filePath].Add(info);
                }
                else
                {
                    // StartCoroutine runs LoadModelAsync up to its first yield at once, which adds
                    // the pool entry. A second request in the same frame therefore joins it
                    // instead of starting another load.
                    StartCoroutine(LoadModelAsync(info));
                }
            }
            else
            {
                if (completeCallback != null)
                {
                    completeCallback.Invoke(info);
                }
            }
        }

        /// <summary>
        /// Blocking variant. It registers the request, reads all assets from
        /// AssetBundleLoadAndAutoUnload.Load and takes the first GameObject as the main asset. It
        /// always ends in LoadComplete; an exception while reading is ignored and leaves
        /// loadSuccess false.
        /// </summary>
        private void LoadModel(ModelLoadInfo info)
        {
            if (!_loadPool.ContainsKey(info.filePath))
            {
                _loadPool.Add(info.filePath, new List<ModelLoadInfo> { info });
            }

            var bundle = AssetBundleLoadAndAutoUnload.Load(info.filePath);
            if (bundle != null)
            {
                try
                {
                    var assets = bundle.LoadAllAssets();
                    GameObject mainAsset = null;
                    for (int i = 0; i < assets.Length; i++)
                    {
                        if (assets[i] is GameObject)
                        {
                            mainAsset = assets[i] as GameObject;
                            break;
                        }
                    }

                    AssetLoaded(info.filePath, assets, mainAsset);
                }
                catch { }
            }

            LoadComplete(info.filePath);
        }

        private IEnumerator LoadModelAsync(ModelLoadInfo info)
        {
            if (!_loadPool.ContainsKey(info.filePath))
            {
                _loadPool.Add(info.filePath, new List<ModelLoadInfo> { info });
            }

            AssetBundleCreateRequest bundleRequest = AssetBundle.LoadFromFileAsync(info.filePath);
            while (!bundleRequest.isDone) // 还没有加载完
            {

                // Progress is split into halves. Bundle progress 0.6 reports 0.3, and later asset
                // progress 0.4 reports 0.5 + 0.2 = 0.7.
                ProgressFeedback(info.filePath, bundleRequest.progress * 0.5f);
                yield return bundleRequest.progress; // 返回进度值
            }

            // 确认依赖Bundle加载完  
            if (bundleRequest.progress >= 1f && bundleRequest.assetBundle != null)
            {
                // A file that does not open as a bundle skips straight to LoadComplete, so each
                // waiting request gets loadSuccess false.
                AssetBundleRequest assetRequest = bundleRequest.assetBundle.LoadAllAssetsAsync();
                while (assetRequest.progress < 1f)
                {
                    ProgressFeedback(info.filePath, assetRequest.progress * 0.5f + 0.5f);
                    yield return assetRequest.progress;
                }

                if (bundleRequest.isDone && bundleRequest.assetBundle != null)
                {
                    var sceneLoads = new List<AsyncOperation>();
                    try
                    {
                        string[] scenes = bundleRequest.assetBundle.GetAllScenePaths();
                        for (int i = 0; i < scenes.Length; i++)
                        {
                            var scene = SceneManager.GetSceneByPath(scenes[i]);
                            // Scenes in the bundle are loaded additively by file name; the bundle
                            // is kept until these loads are done.
                            var loadScene = SceneManager.LoadSceneAsync(System.IO.Path.GetFileNameWithoutExtension(scenes[i]), LoadSceneMode.Additive);
                            sceneLoads.Add(loadScene);
                        }
                       
                        // The main asset is the first GameObject in load order. All other assets
                        // are passed along only in allAssets.
                        GameObject mainAsset = null;
                        for (int i = 0; i < assetRequest.allAssets.Length; i++)
                        {
                            if (assetRequest.allAssets[i] is GameObject)
                            {
                                mainAsset = assetRequest.allAssets[i] as GameObject;
                                break;
                            }
                        }
                        AssetLoaded(info.filePath, assetRequest.allAssets, mainAsset);
                    }
                    catch (System.Exception)
                    {
                        // As in the synchronous load, the failure is reported by LoadComplete
                        // below with loadSuccess false, which also frees the pool entry.
                    }

                    // The bundle is unloaded only once its scenes have loaded, as they are read
                    // from it. Unload(false) keeps the loaded assets alive for the instances made
                    // from them.
                    while (sceneLoads.Exists(op => op != null && !op.isDone))
                    {
                        yield return null;
                    }
                    bundleRequest.assetBundle.Unload(false);
                }
            }
            // Reached on every path through the coroutine, so each request in the entry gets its
            // completion call.
            LoadComplete(info.filePath);
        }

        void ProgressFeedback(string key, float value)
        {
            // Calls every waiting request's progress callback with the same value. A path with no
            // entry is ignored.
            if (_loadPool.ContainsKey(key))
            {
                for (int i = 0; i < _loadPool[key].Count; i++)
                {
                    var info = _loadPool[key][i];
                    if (info.progressAction != null)
                    {
                        info.progressAction.Invoke(value);
                    }
                }
            }
        }

        void AssetLoaded(string key, Object[] allAssets, GameObject mainAsset)
        {
            // All requests share one allAssets array, but each gets its own Instantiate copy of
            // the main asset. A bundle without a GameObject passes null, which Instantiate rejects
            // with an exception. The caller's catch absorbs it, and the request keeps loadSuccess
            // false.
            if (_loadPool.ContainsKey(key))
            {
                for (int i = 0; i < _loadPool[key].Count; i++)
                {
                    var info = _loadPool[key][i];
                    info.allAssets = allAssets;
                    info.mainAsset = Instantiate(mainAsset);
                    info.loadSuccess = true;
                }
            }
        }

        void LoadComplete(string key)
        {
            // Callbacks run before the entry is removed. After removal, a new request for this
            // path starts a new load.
            if (_loadPool.ContainsKey(key))
            {
                for (int i = 0; i < _loadPool[key].Count; i++)
                {
                    var info = _loadPool[key][i];
                    if (info != null && info.completeAction != null)
                    {
                        info.completeAction.Invoke(info);
                    }
                }

                _loadPool.Remove(key);
            }
        }

    }
}// PriviZo namespace
