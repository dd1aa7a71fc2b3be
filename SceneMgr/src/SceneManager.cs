using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GarreLor;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;

namespace SceneMgr
{
    /// <summary>
    /// Keeps the scenes and reads and writes them as a package: a zip holding "scenes.json" (each
    /// scene's root node with its infos and its nodes' build strings and resource ids) and, under
    /// "res/&lt;resource id&gt;/", the cached file of each resource the nodes depend on.
    /// </summary>
    public class SceneManager
    {
        private const string ScenesEntry = "scenes.json";
        private const string ResFolder = "res/";

        private static SceneManager instance = null;
        private static object locker = new object();

        private readonly List<Scene> listScenes = new List<Scene>();

        public static SceneManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new SceneManager();
                        }
                    }
                }
                return instance;
            }
        }

        private SceneManager()
        {
        }

        /// <summary>
        /// A new empty scene; with dontDestroyOnLoad its root object outlives a change of Unity scene.
        /// </summary>
        public Scene CreateScene(bool dontDestroyOnLoad = false)
        {
            Scene scene = new Scene();
            if (dontDestroyOnLoad)
            {
                UnityEngine.Object.DontDestroyOnLoad(scene.Root.RealObject);
            }
            AddScene(scene);
            return scene;
        }

        public Scene GetScene(string sceneId)
        {
            lock (listScenes)
            {
                return listScenes.Find(scene => scene.SceneID == sceneId);
            }
        }

        /// <summary>
        /// Forgets the scene and destroys its root object with every object under it.
        /// </summary>
        public void DeleteScene(Scene scene)
        {
            if (scene != null)
            {
                lock (listScenes)
                {
                    listScenes.Remove(scene);
                }
                if (scene.Root.RealObject != null)
                {
                    UnityEngine.Object.Destroy(scene.Root.RealObject);
                }
            }
        }

        public void DeleteScene(string sceneId)
        {
            DeleteScene(GetScene(sceneId));
        }

        /// <summary>
        /// Reads the package's scenes (not built: their Mode is set to LOAD for that, or at once
        /// with autoLoad) and puts its resources into the resource cache. A missing file or one that
        /// is no package gives false and no scenes.
        /// </summary>
        public void LoadPackageFromLocalFile(string filePath, Action<bool, List<Scene>> loadFinished, Action<float> loadProgress, bool autoLoad = false)
        {
            List<Scene> scenes = new List<Scene>();
            bool success = false;
            try
            {
                List<SceneNodeDescriptor> roots;
                // The open document keeps its own handle on the file, so it is read shared.
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (ZipFile zipFile = new ZipFile(stream))
                {
                    ZipEntry scenesEntry = zipFile.GetEntry(ScenesEntry);
                    if (scenesEntry == null)
                    {
                        throw new InvalidDataException("package has no " + ScenesEntry + ": " + filePath);
                    }
                    using (StreamReader reader = new StreamReader(zipFile.GetInputStream(scenesEntry), Encoding.UTF8))
                    {
                        roots = JsonConvert.DeserializeObject<List<SceneNodeDescriptor>>(reader.ReadToEnd());
                    }
                    ExtractResources(zipFile);
                }
                for (int i = 0; i < roots.Count; i++)
                {
                    Scene scene = new Scene(roots[i]);
                    AddScene(scene);
                    scenes.Add(scene);
                    if (loadProgress != null)
                    {
                        loadProgress((float)(i + 1) / roots.Count);
                    }
                }
                if (autoLoad)
                {
                    scenes.ForEach(scene => scene.Mode = LoadMode.LOAD);
                }
                success = true;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
            if (loadFinished != null)
            {
                loadFinished(success, success ? scenes : null);
            }
        }

        /// <summary>
        /// Writes the scenes, with the current build strings of their nodes and the cached files of
        /// their resources, as a package to filePath.
        /// </summary>
        public void SavePackageToLocalFile(string filePath, List<Scene> scenes, Action<bool> saveFinished, Action<float> saveProgress)
        {
            bool success = false;
            try
            {
                List<SceneNodeDescriptor> roots = new List<SceneNodeDescriptor>();
                List<string> resourceIds = new List<string>();
                for (int i = 0; i < scenes.Count; i++)
                {
                    scenes[i].Refresh();
                    roots.Add(scenes[i].Root);
                    scenes[i].Root.SceneNodes.ForEach(node => resourceIds.AddRange(node.ResourceIDs.FindAll(id => !resourceIds.Contains(id))));
                    if (saveProgress != null)
                    {
                        saveProgress((float)(i + 1) / (scenes.Count + 1));
                    }
                }
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(filePath)))
                {
                    byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(roots));
                    zip.PutNextEntry(new ZipEntry(ScenesEntry));
                    zip.Write(json, 0, json.Length);
                    for (int i = 0; i < resourceIds.Count; i++)
                    {
                        string resPath = ResFactory.Instance.GetFilePathByResourceId(resourceIds[i]);
                        if (!string.IsNullOrEmpty(resPath) && File.Exists(resPath))
                        {
                            byte[] bytes = File.ReadAllBytes(resPath);
                            zip.PutNextEntry(new ZipEntry(ResFolder + resourceIds[i] + "/" + Path.GetFileName(resPath)));
                            zip.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                if (saveProgress != null)
                {
                    saveProgress(1);
                }
                success = true;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
            if (saveFinished != null)
            {
                saveFinished(success);
            }
        }

        private void AddScene(Scene scene)
        {
            lock (listScenes)
            {
                listScenes.Add(scene);
            }
        }

        /// <summary>
        /// The package's resource files go into the resource cache under the ids the package
        /// names, whatever the cache held before.
        /// </summary>
        private void ExtractResources(ZipFile zipFile)
        {
            List<BasicModel> files = new List<BasicModel>();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (ZipEntry entry in zipFile)
            {
                if (entry.IsFile && entry.Name.StartsWith(ResFolder))
                {
                    string path = Path.Combine(folder, entry.Name.Substring(ResFolder.Length));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (Stream input = zipFile.GetInputStream(entry))
                    using (FileStream output = File.Create(path))
                    {
                        input.CopyTo(output);
                    }
                    string resourceId = entry.Name.Substring(ResFolder.Length).Split('/')[0];
                    files.Add(new BasicModel(path, LODValue.LOD0, ResStyle.NONE, FileCategory.NONE) { ResourceId = resourceId });
                }
            }
            if (files.Count > 0)
            {
                ResFactory.Instance.SaveLocalResAndInfoToCache(files, (infos, error) =>
                {
                    if (!string.IsNullOrEmpty(error))
                    {
                        LogHelper.LogError(error);
                    }
                });
                Directory.Delete(folder, true);
            }
        }
    }
}
