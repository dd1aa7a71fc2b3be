using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GarreLor
{
    /// <summary>
    /// The resource factory the parts use: files by resource id from the local cache, missing
    /// ones fetched from the resource server named in the settings, and local files copied into
    /// the cache under new resource ids.
    /// </summary>
    public class ResFactory
    {
        /// <summary>
        /// Settings read at Init, relative to the root: NdrHost (resource server), CsHost (content
        /// server) and IsNeedCheckUpdate ("true" or "false").
        /// </summary>
        private const string CONFIG_FILE = "ResFactory/ResManagerConfig.json";

        private static ResFactory m_Instance;

        public static ResFactory Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ResFactory();
                }
                return m_Instance;
            }
        }

        private static readonly Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();

        private readonly ResFileMgr m_ResFileMgr = new ResFileMgr();
        private bool m_IsInit;
        private string m_CacheName = "";
        private string m_CsHost = "";
        private string m_NdrHost = "";

        /// <summary>
        /// Opens the cache "&lt;root&gt;&lt;cacheName&gt;/" (database &lt;cacheName&gt;.db) and reads
        /// the hosts from the settings under root. Only the first call counts; ResetCachePath
        /// moves the cache later. Offline, only cached files are given out.
        /// </summary>
        public void Init(string root, bool isOffline, string cacheName, int fiddlerPort = 0)
        {
            if (m_IsInit)
            {
                return;
            }
            bool checkUpdate = true;
            string configPath = root + CONFIG_FILE;
            if (File.Exists(configPath))
            {
                JObject config = JObject.Parse(File.ReadAllText(configPath));
                m_NdrHost = (string)config["NdrHost"] ?? m_NdrHost;
                m_CsHost = (string)config["CsHost"] ?? m_CsHost;
                checkUpdate = !"false".Equals((string)config["IsNeedCheckUpdate"]);
            }
            m_CacheName = cacheName;
            m_ResFileMgr.Init(m_CsHost, m_NdrHost, root + cacheName + "/", cacheName, fiddlerPort);
            m_ResFileMgr.IsOffline = isOffline;
            m_ResFileMgr.IsCheckUpdate = checkUpdate;
            m_IsInit = true;
        }

        public void ResetCachePath(string root)
        {
            m_ResFileMgr.ChangeCachePath(root + m_CacheName + "/", m_CacheName);
        }

        public void SetNDRHost(string host)
        {
            m_NdrHost = host ?? "";
            if (m_IsInit)
            {
                m_ResFileMgr.SetInit(m_CsHost, m_NdrHost);
            }
        }

        public void SetCsHost(string host)
        {
            m_CsHost = host ?? "";
            if (m_IsInit)
            {
                m_ResFileMgr.SetInit(m_CsHost, m_NdrHost);
            }
        }

        /// <summary>
        /// With update checks off, a cached file is given out without asking the server.
        /// </summary>
        public void IsCheckUpdate(bool isCheck)
        {
            m_ResFileMgr.IsCheckUpdate = isCheck;
        }

        /// <summary>
        /// The cached file's full path, or "" when the cache has no file for the id.
        /// </summary>
        public string GetFilePathByResourceId(string resourceId, string category = "", string platform = "", string version = "")
        {
            return m_ResFileMgr.GetFilePathByResourceId(resourceId, category, platform, version, LODValue.LOD0, ResStyle.NONE, false);
        }

        /// <summary>
        /// Gives the resource's file (category "SOURCE_FILE", "CONFIG_FILE", ... or "" for any),
        /// from the cache when current, else downloaded into it. On failure LocalPath is empty and
        /// Error and ErrorCode tell why.
        /// </summary>
        public void GetAssetFile(string resourceId, Action<DownloadData> finished, Action<DownloadProgress> progressAction = null, bool isAlwaysDown = false, string category = "")
        {
            FileCategory fileCategory;
            if (!Enum.TryParse(category, out fileCategory))
            {
                fileCategory = FileCategory.NONE;
            }
            DownloadModel model = new DownloadModel(resourceId, LODValue.LOD0, ResStyle.NONE, fileCategory);
            model.Id = Guid.NewGuid().ToString();
            m_ResFileMgr.GetAssetFilePrivate(Guid.NewGuid().ToString(), model, data =>
            {
                if (progressAction != null)
                {
                    progressAction(data.downloadProgress ?? (() => 1.0));
                }
                if (finished != null)
                {
                    finished(data);
                }
            }, isAlwaysDown, true);
        }

        /// <summary>
        /// Copies a local file into the cache; finished gets resource id → cached path.
        /// </summary>
        public void SaveLocalResourceToCache(string filePath, AddLocalResourcesFinish finished, Action<float> progressAction = null)
        {
            SaveLocalResourcesToCache(new List<string> { filePath }, finished, progressAction);
        }

        public void SaveLocalResourcesToCache(List<string> filePaths, AddLocalResourcesFinish finished, Action<float> progressAction = null)
        {
            Dictionary<string, string> resDic = new Dictionary<string, string>();
            List<string> errors = new List<string>();
            for (int i = 0; i < filePaths.Count; i++)
            {
                LocalResInfo info = SaveLocalFile(new BasicModel(filePaths[i], LODValue.LOD0, ResStyle.NONE, FileCategory.NONE), errors);
                if (info != null)
                {
                    resDic[info.m_ResourceId] = info.m_filePath;
                }
                if (progressAction != null)
                {
                    progressAction((float)(i + 1) / filePaths.Count);
                }
            }
            if (finished != null)
            {
                finished(resDic, string.Join("\n", errors.ToArray()));
            }
        }

        /// <summary>
        /// Copies the models' files into the cache with their LOD, style and category; a file
        /// already cached with the same content keeps its resource id (m_bDuplicate). A model
        /// that names a resource id is cached under that id.
        /// </summary>
        public void SaveLocalResAndInfoToCache(List<BasicModel> models, LocalResourcesInfoAddFinishs finished)
        {
            List<LocalResInfo> infos = new List<LocalResInfo>();
            List<string> errors = new List<string>();
            foreach (BasicModel model in models)
            {
                LocalResInfo info = SaveLocalFile(model, errors);
                if (info != null)
                {
                    infos.Add(info);
                }
            }
            if (finished != null)
            {
                finished(infos, string.Join("\n", errors.ToArray()));
            }
        }

        public void CleanCacheFiles(CachePath type)
        {
            m_ResFileMgr.CleanCacheFiles(type);
        }

        /// <summary>
        /// A prefab from a plug-in's asset bundle, StreamingAssets/ThirdPlugins/&lt;module&gt;/&lt;name&gt;.ab.
        /// </summary>
        public static GameObject LoadThirdPluginsRes(string moduleName, string resourceName)
        {
            return LoadThirdPluginsRes("ThirdPlugins/" + moduleName + "/" + resourceName);
        }

        /// <summary>
        /// A prefab by path: from the asset bundle "&lt;path&gt;.ab" under StreamingAssets when there
        /// is one (the asset named like the file), else from Resources.
        /// </summary>
        public static GameObject LoadThirdPluginsRes(string path)
        {
            string bundlePath = Path.Combine(Application.streamingAssetsPath, path + ".ab");
            if (!File.Exists(bundlePath))
            {
                return Resources.Load<GameObject>(path);
            }
            AssetBundle bundle;
            if (!m_Bundles.TryGetValue(bundlePath, out bundle))
            {
                bundle = AssetBundle.LoadFromFile(bundlePath);
                m_Bundles[bundlePath] = bundle;
            }
            return bundle == null ? null : bundle.LoadAsset<GameObject>(Path.GetFileName(path));
        }

        private LocalResInfo SaveLocalFile(BasicModel model, List<string> errors)
        {
            string sourcePath = model.FilePath;
            if (string.IsNullOrEmpty(sourcePath) || !File.Exists(sourcePath))
            {
                errors.Add("文件不存在: " + sourcePath);
                return null;
            }
            FileCacheMgr cacheMgr = m_ResFileMgr._cacheMgr;
            LocalResInfo info = new LocalResInfo(model);
            info.m_md5 = GetMD5(sourcePath);
            string extension = Path.GetExtension(sourcePath);
            foreach (FileCacheData data in cacheMgr.GetAllFileCache())
            {
                string cachedPath = cacheMgr.GetFilePath(data);
                if (data.IsLocal && data.Md5Code == info.m_md5 && (string.IsNullOrEmpty(model.ResourceId) || data.ResourceId == model.ResourceId) && string.Equals(Path.GetExtension(cachedPath), extension, StringComparison.OrdinalIgnoreCase) && File.Exists(cachedPath))
                {
                    info.m_ResourceId = data.ResourceId;
                    info.m_filePath = cachedPath;
                    info.m_bDuplicate = true;
                    return info;
                }
            }
            info.m_ResourceId = string.IsNullOrEmpty(model.ResourceId) ? Guid.NewGuid().ToString() : model.ResourceId;
            string relativePath = cacheMgr.CACHE_LOCAL_PATH + info.m_ResourceId + extension;
            info.m_filePath = cacheMgr.GetLocalFileCacheFloder() + info.m_ResourceId + extension;
            File.Copy(sourcePath, info.m_filePath, true);
            cacheMgr.SaveFileCache(Guid.NewGuid().ToString(), info.m_ResourceId, relativePath, model.Lod, model.resStyle, model.Category, "", "", info.m_md5, true);
            return info;
        }

        private static string GetMD5(string path)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
