/*
 * Keeps one process-wide catalogue of scene folders and tracks which of them is loaded as the
 * current scene. LoadConfig reads PPTSceneConfig.json, or scans the scenes directory, and
 * registers each folder that has a SceneInfo.json and all of its listed image files. LoadScene
 * swaps the loaded scene through the SceneMgr SceneManager and updates DefaultScene and its
 * SceneID. SaveConfig writes the catalogue back, leaving out scenes whose LoadType is "Temporary".
 * Release must run before a new catalogue is loaded: it deletes the temporary folders, unloads the
 * scenes and empties the list, and LoadConfig calls it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SceneMgr;
using UnityEngine;
using SylaTec;

namespace PriviZo.PPTSceneModule
{
    public class PPTSceneManager
    {
        /// <summary>
        /// Created on first access to Instance and never replaced afterwards.
        /// </summary>
        private static PPTSceneManager _instance;
        
        /// <summary>
        /// Root folder holding one subfolder per scene; CheckScene and Release build scene paths
        /// from it and the scene's Folder.
        /// </summary>
        private string _scenesPath;

        /// <summary>
        /// Scene created by LoadScene whose node is still loading; the completion handler sets it
        /// back to null.
        /// </summary>
        private Scene _loadingingScene;

        /// <summary>
        /// Registered scenes; AddItemScene keeps Folder values unique within it.
        /// </summary>
        private readonly List<ItemScene> _itemSceneList = new List<ItemScene>();

        public static PPTSceneManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PPTSceneManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Scene chosen at load or by the last LoadScene call; null after Release and before a
        /// catalogue is loaded.
        /// </summary>
        public ItemScene DefaultScene { get; internal set; }

        public void Initialize()
        {
        }

        /// <summary>
        /// Does nothing if either path is empty; any exception is logged and leaves the catalogue
        /// partly filled. The callback is invoked once per registered scene, only if at least one
        /// scene was found.
        /// </summary>
        public void LoadConfig(string configPath, string scenesPath, Action<ItemScene> callback)
        {
            if (string.IsNullOrEmpty(configPath) || string.IsNullOrEmpty(scenesPath)) return;
            // Runs while _scenesPath still holds the previous root, so temporary folders are
            // deleted from where they were created.
            Release();
            var tempConfigPath = configPath;
            _scenesPath = scenesPath;
            // Accepts either the full config file path or its directory; a directory gets
            // "PPTSceneConfig.json" appended.
            if (!tempConfigPath.EndsWith("PPTSceneConfig.json"))
            {
                tempConfigPath = Path.Combine(configPath, "PPTSceneConfig.json");
            }

            try
            {
                var config = JsonHelper.LoadConfig<SceneConfig>(tempConfigPath);

                // A config that lists no scenes, or a missing or unreadable one, falls through to
                // the directory scan below.
                if (config?.Scenes != null && config.Scenes.Count > 0)
                {
                    //兼容不同平台访问子目录
                    var subPaths = config.Scenes.Select(data => Path.Combine(scenesPath, data.Folder)).ToArray();
                    AddItemScenes(subPaths);
                }

                // Fallback: when no listed folder qualified, every subdirectory of scenesPath is
                // tried instead.
                if (_itemSceneList.Count == 0)
                {
                    var subPaths = Directory.GetDirectories(scenesPath);
                    AddItemScenes(subPaths);
                }

                if (_itemSceneList.Count != 0)
                {
                    // The config's default folder wins if it was registered; Release set
                    // DefaultScene to null, so otherwise the first registered scene becomes the
                    // default.
                    if (!string.IsNullOrEmpty(config?.DefaultScene?.Folder))
                    {
                        DefaultScene = _itemSceneList.Find(data => data.ItemSceneData != null &&
                                                                   data.ItemSceneData.Folder
                                                                       .Equals(config.DefaultScene.Folder));
                    }

                    if (DefaultScene == null)
                    {
                        DefaultScene = _itemSceneList[0];
                    }

                    _itemSceneList.ForEach(callback);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Skips any path without a SceneInfo.json; the other paths still go through the checks in
        /// AddItemScene.
        /// </summary>
        private void AddItemScenes(string[] paths)
        {
            foreach (var path in paths)
            {
                if (File.Exists(Path.Combine(path, "SceneInfo.json"))) //从文件夹添加所有场景
                {
                    AddItemScene(path);
                }
            }
        }

        /// <summary>
        /// Returns the new ItemScene, or null when SceneInfo.json is missing, the files are
        /// incomplete or the folder is already registered.
        /// </summary>
        public ItemScene AddItemScene(string scenePath)
        {
            ItemScene itemScene = ParseSceneInfo(scenePath);
            return AddItemScene(itemScene) ? itemScene : null;
        }

        public bool AddItemScene(ItemScene itemScene)
        {
            var added = false;
            if (itemScene != null && CheckScene(itemScene))
            {
                // A scene counts as a duplicate either by reference or by an equal Folder;
                // duplicates are only logged, and the method returns false.
                if (_itemSceneList.Contains(itemScene) || _itemSceneList.Any(item => item.ItemSceneData.Folder == itemScene.ItemSceneData.Folder))
                {
                    LogHelper.Log($"{GetType()} AddItemScene 重复添加场景信息 {itemScene.ItemSceneData.Folder}");
                }
                else
                {
                    _itemSceneList.Add(itemScene);
                    added = true;
                }
            }

            return added;
        }

        /// <summary>
        /// True for "Temporary" scenes without any file check; any other scene needs every cover,
        /// preview and icon file present under _scenesPath/Folder.
        /// </summary>
        private bool CheckScene(ItemScene itemScene)
        {
            var sceneState = false;
            var data = itemScene?.ItemSceneData;
            if (data != null)
            {
                if("Temporary".Equals(data.LoadType))
                {
                    sceneState = true;
                }
                else
                {
                    var fileNames = new List<string>();
                    // Data without Version uses the Cover, Preview and Icons fields; versioned
                    // data reads them from PreviewDict. There Icons is one string split on ',' or
                    // ';', so "a.png;b.png" gives two file names.
                    if (data.Version == null)
                    {
                        fileNames.Add(data.Cover);
                        fileNames.Add(data.Preview);
                        fileNames.AddRange(data.Icons);
                    }
                    else
                    {
                        fileNames.Add(data.PreviewDict["Cover"]);
                        fileNames.Add(data.PreviewDict["Preview"]);
                        fileNames.AddRange(data.PreviewDict["Icons"].Split(',', ';'));
                    }
                    
                    var scenePath = Path.Combine(_scenesPath, data.Folder);
                    //所有文件都要存在
                    sceneState = fileNames.Count > 0 && fileNames.All(fileName => File.Exists(Path.Combine(scenePath, fileName)));
                }
            }

            return sceneState;
        }

        /// <summary>
        /// Returns null when the folder has no SceneInfo.json; otherwise ItemScene.Parse fills the
        /// new item from the folder.
        /// </summary>
        public ItemScene ParseSceneInfo(string scenePath)
        {
            ItemScene itemScene = null;
            var jsonPath = Path.Combine(scenePath, "SceneInfo.json");
            if (File.Exists(jsonPath))
            {
                itemScene = new ItemScene();
                itemScene.Parse(scenePath);
            }

            return itemScene;
        }

        public Scene LoadingingScene => _loadingingScene;

        /// <summary>
        /// Returns true as soon as the load has started; completeCallback reports the real outcome
        /// later. Returns false for an unknown folder, a scene already loaded, a failed CreateScene
        /// or an exception.
        /// </summary>
        public bool LoadScene(string folder, Action<ItemScene> startCallback, Action<ItemScene, bool> completeCallback,
            Action<float> loadingCallback)
        {
            try
            {
                var nextScene = GetSceneByDataFolder(folder);
                if (nextScene?.ItemSceneData != null)
                {
                    var needLoad = false;
                    // A default without SceneID means no scene is loaded yet. If one is loaded and
                    // the target has another Guid, the old one is removed first. Example: A loaded
                    // with SceneID "s1"; asking for B deletes "s1" and loads B, while asking for A
                    // again only logs and returns false.
                    if (string.IsNullOrEmpty(DefaultScene?.SceneID))
                    {
                        needLoad = true;
                    }
                    else if (nextScene.ItemSceneData.Guid != DefaultScene.ItemSceneData?.Guid)
                    {
                        needLoad = true;
                        RemoveScene(DefaultScene);
                    }

                    if (needLoad)
                    {
                        // A load that has not finished is abandoned: its scene is deleted and
                        // unloaded before the new one is created.
                        if (_loadingingScene != null)
                        {
                            try
                            {
                                SceneManager.Instance.DeleteScene(_loadingingScene);
                                _loadingingScene.Unload();
                            }
                            catch (Exception e)
                            {
                                LogHelper.LogError(e);
                            }
                        }

                        var createdScene = SceneManager.Instance.CreateScene();
                        if (createdScene != null)
                        {
                            _loadingingScene = createdScene;
                            // DefaultScene switches to the target before its node finishes
                            // loading, so startCallback and later lookups by SceneID already see
                            // the new scene.
                            DefaultScene = nextScene;
                            DefaultScene.SceneID = createdScene.SceneID;
                            startCallback?.Invoke(nextScene);

                            createdScene.CreateSceneNode(nextScene.ItemSceneData.Guid, SceneNodeType.ProjectData,
                                (sceneNode, isSuccess) =>
                                {
                                    // Runs whether or not the load succeeded; a failed load can
                                    // leave ItemSceneGObj null.
                                    _loadingingScene = null;
                                    nextScene.ItemSceneGObj = sceneNode?.RealObject;
                                    try
                                    {
                                        completeCallback?.Invoke(DefaultScene, isSuccess);
                                    }
                                    catch (Exception e)
                                    {
                                        LogHelper.LogError(e);
                                    }

                                    // Runs after the callback, even if the callback threw, so
                                    // assets from the replaced scene can be freed.
                                    Resources.UnloadUnusedAssets();
                                }, sceneNode => { loadingCallback?.Invoke(sceneNode.Progress); });

                            return true;
                        }

                        LogHelper.Log($"{GetType()} {folder} 创建场景失败");
                    }
                    else
                    {
                        LogHelper.Log($"{GetType()} {folder} 场景已经被加载，不需要重复加载");
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, "LoadScene");
            }

            return false;
        }

        /// <summary>
        /// Deletes the SceneMgr scene registered under the item's SceneID, clears SceneID and
        /// destroys its GameObject. The item stays in the catalogue, and exceptions are only
        /// logged.
        /// </summary>
        public void RemoveScene(ItemScene itemScene)
        {
            try
            {
                if (itemScene != null)
                {
                    var scene = SceneManager.Instance.GetScene(itemScene.SceneID);
                    if (scene != null)
                    {
                        SceneManager.Instance.DeleteScene(scene);
                    }

                    itemScene.SceneID = null;

                    // Outside the editor Destroy is used, which removes the object at the end of
                    // the frame; in the editor DestroyImmediate removes it at once.
                    if (!Application.isEditor)
                    {
                        UnityEngine.Object.Destroy(itemScene.ItemSceneGObj);
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate(itemScene.ItemSceneGObj);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(
                    $" ## Uni Output ## module:PPTScenePlugin cls:PPTScenePlugin func:AsyncCreateScene info: delete default scene exception {e.StackTrace}");
            }
        }

        /// <summary>
        /// These lookups return the first match, or null when the key is null or empty or nothing
        /// matches.
        /// </summary>
        public ItemScene GetSceneByID(string sceneID)
        {
            ItemScene result = null;
            if (_itemSceneList != null && !String.IsNullOrEmpty(sceneID))
            {
                result = _itemSceneList.Find(s => sceneID.Equals(s.SceneID));
            }

            return result;
        }

        public ItemScene GetSceneByDataGuid(string guid)
        {
            ItemScene result = null;
            if (_itemSceneList != null && !String.IsNullOrEmpty(guid))
            {
                result = _itemSceneList.Find(s => guid.Equals(s.ItemSceneData.Guid));
            }

            return result;
        }

        public ItemScene GetSceneByDataFolder(string folder)
        {
            ItemScene result = null;
            if (_itemSceneList != null && !String.IsNullOrEmpty(folder))
            {
                result = _itemSceneList.Find(s => folder.Equals(s.ItemSceneData.Folder));
            }

            return result;
        }

        /// <summary>
        /// These three accessors return an empty string when no default scene is set.
        /// </summary>
        public string GetDefaulSceneDataGuid()
        {
            ItemScene scene = DefaultScene;
            if (scene == null)
            {
                return String.Empty;
            }

            return scene.ItemSceneData.Guid;
        }

        public string GetDefaultSceneId()
        {
            ItemScene scene = DefaultScene;
            if (scene == null)
            {
                return String.Empty;
            }

            return scene.SceneID;
        }

        public string GetDefaultSceneDataFolder()
        {
            ItemScene scene = DefaultScene;
            if (scene == null)
            {
                return String.Empty;
            }

            return scene.ItemSceneData.Folder;
        }

        /// <summary>
        /// Any existing file is deleted first, then the whole config is rewritten.
        /// </summary>
        public void SaveConfig(string path)
        {
            var savePath = path;
            if (!savePath.EndsWith("PPTSceneConfig.json")) savePath = Path.Combine(path, "PPTSceneConfig.json");
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }

            var config = new SceneConfig();
            var defaultScene = DefaultScene;
            // A temporary default is not saved; the first non-temporary scene is stored as default
            // instead, and no default is written if there is none.
            if (defaultScene?.ItemSceneData == null || "Temporary".Equals(defaultScene.ItemSceneData?.LoadType))
            {
                defaultScene = _itemSceneList.Find(item => item?.ItemSceneData != null && !"Temporary".Equals(item.ItemSceneData.LoadType));
            }
            if (defaultScene?.ItemSceneData != null)
            {
                config.DefaultScene = GetSceneData(defaultScene.ItemSceneData);
            }

            config.Scenes = new List<SceneData>();
            foreach (var scene in _itemSceneList)
            {
                if (!"Temporary".Equals(scene.ItemSceneData.LoadType))
                {
                    config.Scenes.Add(GetSceneData(scene.ItemSceneData));
                }
            }

            JsonHelper.SaveConfig(config, savePath);
        }

        /// <summary>
        /// Versioned data takes the first value in NameDict, or an empty name if NameDict is
        /// missing or empty; other data uses Name.
        /// </summary>
        private SceneData GetSceneData(ItemSceneData data)
        {
            if (data == null) return null;
            var name=string.Empty;
            if (data.Version != null)
            {
                if (data.NameDict != null && data.NameDict.Count > 0)
                {
                    name = data.NameDict.Values.First();
                }
            }
            else
            {
                name = data.Name;
            }

            var sceneData = new SceneData
            {
                Folder = data.Folder,
                Name = name
            };
            return sceneData;
        }

        /// <summary>
        /// Deletes the folders of temporary scenes recursively, unloads and deletes the default's
        /// scene, clears the catalogue and discards any scene still loading. Exceptions from
        /// SceneManager are logged, not thrown.
        /// </summary>
        public void Release()
        {
            foreach (var itemScene in _itemSceneList)
            {
                if ("Temporary".Equals(itemScene.ItemSceneData.LoadType))
                {
                    string sceneFilesPath = Path.Combine(_scenesPath, itemScene.ItemSceneData.Folder);
                    if (Directory.Exists(sceneFilesPath))
                    {
                        Directory.Delete(sceneFilesPath, true);
                    }
                }
            }
            var sceneId = DefaultScene?.SceneID;
            if (!string.IsNullOrEmpty(sceneId))
            {
                try
                {
                    var scene = SceneManager.Instance.GetScene(sceneId);
                    if (scene!=null)
                    {
                        scene.Unload();
                        SceneManager.Instance.DeleteScene(sceneId);
                    }
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e, "Release");
                }
            }

            DefaultScene = null;
            _itemSceneList.Clear();
            if (_loadingingScene != null)
            {
                try
                {
                    SceneManager.Instance.DeleteScene(_loadingingScene);
                    _loadingingScene.Unload();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e, "Release");
                }

                _loadingingScene = null;
            }
        }

        /// <summary>
        /// Serialized entry of PPTSceneConfig.json: the scene folder name and its display name.
        /// </summary>
        private class SceneData
        {
            public string Folder;
            public string Name;
        }

        private class SceneConfig
        {
            public SceneData DefaultScene;
            public List<SceneData> Scenes;
        }
    }
}
