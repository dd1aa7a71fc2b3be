using System.Collections.Generic;
using System.IO;
using ObnoBex;

namespace GarreLor
{
    /// <summary>
    /// The resource cache under one data path: the files in cache/{file,local,logo,other,plugin,
    /// temp}/ and their rows in the SQLite database beside them (FileCacheTable for files,
    /// LogoCacheTable for logos). Rows keep paths relative to the data path.
    /// </summary>
    internal class FileCacheMgr
    {
        private const string CACHE_PATH = "cache/";

        public readonly string CACHE_FILE_PATH = CACHE_PATH + "file/";

        public readonly string CACHE_LOCAL_PATH = CACHE_PATH + "local/";

        public readonly string CACHE_LOGO_PATH = CACHE_PATH + "logo/";

        public readonly string CACHE_OTHER_PATH = CACHE_PATH + "other/";

        public readonly string CACHE_PLUGIN_PATH = CACHE_PATH + "plugin/";

        public readonly string CACHE_TEMP_PATH = CACHE_PATH + "temp/";

        private readonly FileCacheClient m_Client = new FileCacheClient();

        private List<LogoCacheData> m_LogoCaches = new List<LogoCacheData>();

        private string m_DataPath = "";

        public void Init(string dataPath, string dbName)
        {
            m_DataPath = dataPath;
            SqlClient.Instance.Init(dataPath, dbName);
            m_Client.Init(dataPath, dbName);
            LoadLogoCache();
            SetCachePath();
        }

        /// <summary>
        /// Moves to another data path (or reloads the same one) and reads its rows again.
        /// </summary>
        public void SetInit(string dataPath, string dbName)
        {
            m_DataPath = dataPath;
            SqlClient.Instance.Init(dataPath, dbName);
            m_Client.SetInit(dataPath, dbName);
            LoadLogoCache();
            SetCachePath();
        }

        public void SetCachePath()
        {
            foreach (string folder in new[] { CACHE_FILE_PATH, CACHE_LOCAL_PATH, CACHE_LOGO_PATH, CACHE_OTHER_PATH, CACHE_PLUGIN_PATH, CACHE_TEMP_PATH })
            {
                Directory.CreateDirectory(m_DataPath + folder);
            }
        }

        public string GetFileCacheFloder() { return m_DataPath + CACHE_FILE_PATH; }

        public string GetLocalFileCacheFloder() { return m_DataPath + CACHE_LOCAL_PATH; }

        public string GetLogoCacheFloder() { return m_DataPath + CACHE_LOGO_PATH; }

        public string GetOtherCacheFloder() { return m_DataPath + CACHE_OTHER_PATH; }

        public string GetPluginCacheFloder() { return m_DataPath + CACHE_PLUGIN_PATH; }

        public string GetTempCacheFloder() { return m_DataPath + CACHE_TEMP_PATH; }

        public string GetFilePath(FileCacheData cacheData)
        {
            return cacheData == null ? "" : m_DataPath + cacheData.FilePath;
        }

        public string LogoFilePath(string logoPath)
        {
            return string.IsNullOrEmpty(logoPath) ? "" : m_DataPath + logoPath;
        }

        public List<FileCacheData> GetAllFileCache()
        {
            return m_Client.GetAllCacheDatas();
        }

        /// <summary>
        /// Finds the file entry of a resource. An empty or NONE category matches any category
        /// unless exactMatch is set; an entry with the asked LOD and style wins, and without
        /// exactMatch any entry of the resource will do. Platform and version are not compared.
        /// </summary>
        public FileCacheData FindFileCacheByResourceId(string resourceId, string category, string platform, string version, LODValue lod, ResStyle resStyle, bool exactMatch)
        {
            bool anyCategory = !exactMatch && (string.IsNullOrEmpty(category) || category == FileCategory.NONE.ToString());
            FileCacheData fallback = null;
            foreach (FileCacheData data in m_Client.GetAllCacheDatas())
            {
                if (data.IsLogo || data.ResourceId != resourceId || (!anyCategory && !SameCategory(data.Category, category)))
                {
                    continue;
                }
                if (data.LodValue == lod.ToString() && data.StyleValue == resStyle.ToString())
                {
                    return data;
                }
                if (fallback == null && !exactMatch)
                {
                    fallback = data;
                }
            }
            return fallback;
        }

        public string GetFilePathByResourceId(string resourceId, string category, string platform, string version, LODValue lod, ResStyle resStyle, bool exactMatch)
        {
            return GetFilePath(FindFileCacheByResourceId(resourceId, category, platform, version, lod, resStyle, exactMatch));
        }

        /// <summary>
        /// Stores a file entry, replacing the entry of the same resource, category, LOD and style.
        /// </summary>
        public void SaveFileCache(string id, string resourceId, string filePath, LODValue lod, ResStyle resStyle, string category, string platform, string version, string md5, bool isLocal = false)
        {
            FileCacheData old = FindFileCacheByResourceId(resourceId, category, platform, version, lod, resStyle, true);
            if (old != null)
            {
                m_Client.DelFileCache(old);
            }
            m_Client.AddFileCache(id, resourceId, lod, category ?? "", platform ?? "", filePath, version ?? "", md5 ?? "", isLocal, false, resStyle);
        }

        public bool DelFileCache(BasicModel model)
        {
            return DelFileEntry(FindFileCacheByResourceId(model.ResourceId, model.Category, model.Platform, model.Version, model.Lod, model.resStyle, model.ExactMatch));
        }

        public bool DelFileCacheByModel(DownloadModel model)
        {
            return DelFileEntry(FindFileCacheByResourceId(model.ResourceId, model.VrLifeCategory, "", "", model.Lod, model.resStyle, model.ExactMatch));
        }

        public bool DeleFileByUrl(string url)
        {
            return DelFileEntry(FindFileCacheByResourceId(url, "", "", "", LODValue.LOD0, ResStyle.NONE, false));
        }

        public LogoCacheData FindLogoCacheByModel(LogoModel model)
        {
            return m_LogoCaches.Find(o => o.ResourceId == model.ResourceID && o.LogoType == model.MultiLogoType.ToString()
                && o.CameraPos == model.CameraPosition.ToString() && o.LodValue == model.SizeValue.ToString()
                && o.ImageSizeValue == model.ImageSizeValue.ToString());
        }

        public string FindLogoPathByModel(LogoModel model)
        {
            LogoCacheData data = FindLogoCacheByModel(model);
            return data == null ? "" : LogoFilePath(data.LogoPath);
        }

        public void SaveLogoCache(string id, string version, string logoPath, LogoModel model)
        {
            DelLogoCache(model);
            LogoCacheData data = new LogoCacheData();
            data.Id = id;
            data.ResourceId = model.ResourceID;
            data.LogoPath = logoPath;
            data.LogoType = model.MultiLogoType.ToString();
            data.CameraPos = model.CameraPosition.ToString();
            data.LodValue = model.SizeValue.ToString();
            data.ImageSizeValue = model.ImageSizeValue.ToString();
            data.CreateTime = System.DateTime.Now;
            data.Version = version ?? "";
            m_LogoCaches.Add(data);
            SqlClient.Instance.Insert(data).DoCommandAsync();
        }

        public bool DelLogoCache(LogoModel model)
        {
            LogoCacheData data = FindLogoCacheByModel(model);
            if (data == null)
            {
                return false;
            }
            m_LogoCaches.Remove(data);
            SqlClient.Instance.Delete<LogoCacheData>().Where("id", data.Id).DoCommandAsync();
            DeleteFile(LogoFilePath(data.LogoPath));
            return true;
        }

        /// <summary>
        /// Deletes the files of one cache folder and their entries; NONE and Cache empty the whole
        /// cache.
        /// </summary>
        public void CleanCacheFiles(CachePath type)
        {
            string folder = GetRelativeFolder(type);
            if (folder == null)
            {
                return;
            }
            foreach (FileCacheData data in m_Client.GetAllCacheDatas())
            {
                if (data.FilePath != null && data.FilePath.StartsWith(folder))
                {
                    m_Client.DelFileCache(data);
                }
            }
            foreach (LogoCacheData data in m_LogoCaches.FindAll(o => o.LogoPath != null && o.LogoPath.StartsWith(folder)))
            {
                m_LogoCaches.Remove(data);
                SqlClient.Instance.Delete<LogoCacheData>().Where("id", data.Id).DoCommandAsync();
            }
            if (Directory.Exists(m_DataPath + folder))
            {
                Directory.Delete(m_DataPath + folder, true);
            }
            SetCachePath();
        }

        public void ClearAllCache() { CleanCacheFiles(CachePath.NONE); }

        public void ClearFileCache() { CleanCacheFiles(CachePath.File); }

        public void ClearLogoCache() { CleanCacheFiles(CachePath.LoGo); }

        public void ClearOtherCache() { CleanCacheFiles(CachePath.Other); }

        public void ClearPluginCache() { CleanCacheFiles(CachePath.Plugin); }

        public void ReFreshCache()
        {
            m_Client.RefreshCache();
            LoadLogoCache();
        }

        public void CloseCache()
        {
            m_Client.CloseCache();
        }

        private string GetRelativeFolder(CachePath type)
        {
            switch (type)
            {
                case CachePath.NONE:
                case CachePath.Cache:
                    return CACHE_PATH;
                case CachePath.File:
                    return CACHE_FILE_PATH;
                case CachePath.LocalFile:
                    return CACHE_LOCAL_PATH;
                case CachePath.LoGo:
                    return CACHE_LOGO_PATH;
                case CachePath.Other:
                    return CACHE_OTHER_PATH;
                case CachePath.Plugin:
                    return CACHE_PLUGIN_PATH;
                case CachePath.Temp:
                    return CACHE_TEMP_PATH;
            }
            return null;
        }

        private bool DelFileEntry(FileCacheData data)
        {
            if (data == null)
            {
                return false;
            }
            m_Client.DelFileCache(data);
            DeleteFile(GetFilePath(data));
            return true;
        }

        private void DeleteFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private static bool SameCategory(string a, string b)
        {
            string none = FileCategory.NONE.ToString();
            return (string.IsNullOrEmpty(a) ? none : a) == (string.IsNullOrEmpty(b) ? none : b);
        }

        private void LoadLogoCache()
        {
            SqlClient.Instance.CreateTable<LogoCacheData>().DoCommandSync();
            m_LogoCaches = SqlClient.Instance.Select().DoRead<LogoCacheData>();
        }
    }
}
