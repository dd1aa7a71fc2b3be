/*
 * Keeps an in-memory list of cached-file records mirrored in a FileCacheData table through
 * SqlClient. Init or SetInit creates the table if needed, reads every row synchronously, and drops
 * records whose file or directory no longer exists under DataPath. Lookups read only the list.
 * Changes update the list at once and send the matching insert, update or delete as an
 * asynchronous command, so the database can lag behind the list.
 */
namespace GarreLor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using ObnoBex;

    internal class FileCacheClient
    {
        private bool isInit;
        /// <summary>
        /// Joined directly to each record's FilePath, with no separator added, to locate the cached
        /// file.
        /// </summary>
        private string DataPath;
        private string DbName;

        /// <summary>
        /// Working copy of the table; each Find method returns the first match in list order, or
        /// null.
        /// </summary>
        private List<FileCacheData> cacheAllData = new List<FileCacheData>();

        /// <summary>
        /// Taken only by AddFileCache (list add and insert) and UpdateCache (database update); the
        /// other methods touch the list without it.
        /// </summary>
        private readonly Mutex cacheMutex = new Mutex(false);

        /// <summary>
        /// Only the first call loads anything.
        /// </summary>
        public void Init(string dataPath, string dbName = "")
        {
            if (!isInit)
            {
                DataPath = dataPath;
                LoadAllCache();
                CheckCache();
                isInit = true;
            }
        }
        
        /// <summary>
        /// Reloads and prunes every time it is called, even after Init, using the new DataPath.
        /// </summary>
        public void SetInit(string dataPath, string dbName)
        {
            DataPath = dataPath;
            LoadAllCache();
            CheckCache();        
        }
        /// <summary>
        /// 添加文件缓存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="resourceId"></param>
        /// <param name="lod"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <param name="filePath"></param>
        /// <param name="version"></param>
        /// <param name="md5code"></param>
        /// <param name="isLocal"></param>
        /// <param name="isLogo"></param>
        /// <param name="resStyle"></param>
        public void AddFileCache(string id, string resourceId, LODValue lod, string category, string platform, string filePath, string version, string md5code, bool isLocal, bool isLogo, ResStyle resStyle)
        {
            // New records always start valid and are stamped with the current time. LOD and style
            // are stored as enum names, which is the form UpdateCache and DelFileCache compare
            // against.
            FileCacheData data = new FileCacheData();
            data.LodValue = lod.ToString();
            data.Id = id;
            data.StyleValue = resStyle.ToString();
            data.ResourceId = resourceId;
            data.Category = category;
            data.Platform = platform;
            data.FilePath = filePath;
            data.Version = version;
            data.CreateTime = DateTime.Now;
            data.Md5Code = md5code;
            data.IsLogo = isLogo;
            data.invalid = false;
            data.IsLocal = isLocal;
            Mutex mutex = this.cacheMutex;
            {
                try
                {
                    // If adding the record or issuing the insert throws, the record is taken back
                    // out of the list before the exception is rethrown.
                    mutex.WaitOne();
                    this.cacheAllData.Add(data);
                    SqlClient.Instance.Insert<FileCacheData>(data).DoCommandAsync();
                }
                catch (Exception exception)
                {
                    this.cacheAllData.Remove(data);
                    throw exception;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
        /// <summary>
        /// 更新缓存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="lod"></param>
        /// <param name="filePath"></param>
        /// <param name="version"></param>
        /// <param name="resStyle"></param>
        /// <param name="category"></param>
        public void UpdateCache(string id, LODValue lod, string filePath, string version, ResStyle resStyle, string category)
        {
            // Every list entry with this Id, LOD and style gets the new path and version. The database
            // update is narrowed to the given LOD and style and also writes category and create_time.
            for (int i = 0; i < this.cacheAllData.Count; i++)
            {
                if (this.cacheAllData[i].Id == id && this.cacheAllData[i].LodValue == lod.ToString() && this.cacheAllData[i].StyleValue == resStyle.ToString())
                {
                    this.cacheAllData[i].FilePath = filePath;
                    this.cacheAllData[i].Version = version;
                }
            }
            // Values pass through EscapeSql, and create_time is written as text in the form
            // yyyy-MM-dd HH:mm:ss.fff. The list entries keep their old CreateTime.
            string paramValue = string.Format("file_path='{0}', create_time='{1}', version='{2}', category='{3}'", new object[] { EscapeSql(filePath), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), EscapeSql(version), EscapeSql(category) });
            Mutex mutex = this.cacheMutex;
            {
                try
                {
                    mutex.WaitOne();
                    SqlClient.Instance.Update<FileCacheData>().SetParamValue(paramValue).Where("id='" + EscapeSql(id) + "' AND lod='" + lod.ToString() + "' AND res_style='" + resStyle.ToString() + "'").DoCommandAsync();
                }
                catch (Exception exception2)
                {
                    throw exception2;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        public void Clear()
        {
            // Deletes every row and empties the list.
            SqlClient.Instance.Delete<FileCacheData>().DoCommandAsync();
            cacheAllData.Clear();
        }
        /// <summary>
        /// 删除内存缓存中的数据
        /// </summary>
        public void DelFileCacheTable(FileCacheData data)
        {
            if (data != null)
            {
                // Changes the list only; the row stays in the database and comes back on the next
                // load or RefreshCache.
                cacheAllData.Remove(data);
            }
        }
        /// <summary>
        /// 根据ID值删除Db中的数据
        /// </summary>
        /// <param name="id"></param>
        /// <param name="data"></param>
        public void DelFileDBByID(string id,FileCacheData data)
        {
            // Removes only the given object from the list but deletes every row with that Id,
            // whatever its LOD, style or category.
            if (data != null)
            {
                cacheAllData.Remove(data);
            }
            SqlClient.Instance.Delete<FileCacheData>().Where("id='" + EscapeSql(id) + "'").DoCommandAsync();
        }
        /// <summary>
        /// 删除缓存中的Data数据
        /// </summary>
        /// <param name="deleteData"></param>
        public void DelFileCache(FileCacheData deleteData)
        {
            // Null is ignored. The row is matched on seven columns, so other rows sharing the Id
            // stay.
            if (deleteData == null)
            {
                return;
            }
            cacheAllData.Remove(deleteData);
            string whereStr = string.Format("id='{0}' and resource_id='{1}' and lod='{2}' and res_style='{3}' and category='{4}' and platform='{5}' and file_path='{6}'", EscapeSql(deleteData.Id), EscapeSql(deleteData.ResourceId), EscapeSql(deleteData.LodValue), EscapeSql(deleteData.StyleValue), EscapeSql(deleteData.Category), EscapeSql(deleteData.Platform), EscapeSql(deleteData.FilePath));
            SqlClient.Instance.Delete<FileCacheData>().Where(whereStr).DoCommandAsync();
        
        }

        public string GetDataPath()
        {
            return DataPath;
        }
        /// <summary>
        /// 获取数据缓存中所有的Data
        /// </summary>
        /// <returns></returns>
        public List<FileCacheData> GetAllCacheDatas()
        {
            // A new list holding the same record objects: callers can iterate it while the cache's
            // list changes, but edits to a record also change the cache.
            return new List<FileCacheData>(cacheAllData.ToArray());
        }
        /// <summary>
        /// 加载所有缓存中的data
        /// </summary>
        private void LoadAllCache()
        {
            cacheAllData.Clear();
            // The table is created synchronously before the read, so the first load on a new
            // database finds it.
            SqlClient.Instance.CreateTable<FileCacheData>().DoCommandSync();
            cacheAllData = SqlClient.Instance.Select().DoRead<FileCacheData>();
        }
        /// <summary>
        /// 检查数据缓存数据的同时也检查数据缓存中的数据文件是否存在，不存在就删除数据缓存Db中的数据
        /// </summary>
        public void CheckCache()
        {
            // The first pass marks each record whose path exists neither as a file nor as a
            // directory.
            for (int i = 0; i < cacheAllData.Count; i++)
            {
                string pathStr = DataPath + cacheAllData[i].FilePath;
                bool fileIsExist = File.Exists(pathStr);
                bool dirIsExist = Directory.Exists(pathStr);
                if (!fileIsExist && !dirIsExist)
                {
                    cacheAllData[i].invalid = true;
                }
            }
            // Invalid records are gathered into a separate list, because DelFileCache removes from
            // cacheAllData and an index loop over that list would then skip entries.
            List<FileCacheData> deleteCacheData = new List<FileCacheData>();
            for (int i = 0; i < cacheAllData.Count; i++)
            {
                if (cacheAllData[i].invalid)
                {
                    deleteCacheData.Add(cacheAllData[i]);
                }
            }
            for (int i = 0; i < deleteCacheData.Count; i++)
            {
                // Deletes each invalid row on all key columns, so valid rows sharing its Id stay.
                DelFileCache(deleteCacheData[i]);
            }
            List<FileCacheData> correctCacheData = new List<FileCacheData>();
            for (int i = 0; i < cacheAllData.Count; i++)
            {
                if (!cacheAllData[i].invalid)
                {
                    correctCacheData.Add(cacheAllData[i]);
                }
            }
            cacheAllData = correctCacheData;
        } 
        /// <summary>
        /// 根据 ID 值查找缓存 返回Cache
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FileCacheData FindCacheById(string id)
        {
            FileCacheData result = null;
            for (int i = 0; i < cacheAllData.Count; i++)
            {
                // Matches on Id only, so when one Id has several LODs or styles the first in list
                // order wins.
                if (cacheAllData[i].Id == id)
                {
                    result = cacheAllData[i];
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据ResourceId, category, platform 查找缓存
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="category"></param>
        /// <param name="platform"></param>
        /// <returns></returns>
        public FileCacheData FindFileCacheByResourceId(string resourceId, string category, string platform)
        {
            FileCacheData result = null;
            for (int i = 0; i < cacheAllData.Count; i++)
            {
                // Non-logo records only; all three fields must match exactly.
                if (cacheAllData[i].ResourceId == resourceId && cacheAllData[i].Category == category && 
                    cacheAllData[i].Platform == platform && !cacheAllData[i].IsLogo)
                {
                    result = cacheAllData[i];
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据ResourceId 查找Logo缓存
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        public FileCacheData FindLogoCacheByResourceId(string resourceId)
        {
            FileCacheData result = null;
            for (int i = 0; i < cacheAllData.Count; i++)
            {
                // Logo records only, matched by ResourceId.
                if (cacheAllData[i].ResourceId == resourceId && cacheAllData[i].IsLogo)
                {
                    result = cacheAllData[i];
                    break;
                }
            }
            return result;
        }

        public void RefreshCache()
        {
            // Reloads from the database without CreateTable or CheckCache, so records whose files
            // are missing are not pruned here.
            cacheAllData.Clear();
            cacheAllData = SqlClient.Instance.Select().DoRead<FileCacheData>();
        }

        public void CloseCache()
        {
            // Closes the shared SqlClient connection that every database call in this class goes
            // through.
            SqlClient.Instance.CloseConnection();
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes for the quoted SQL literals, so it's becomes it''s. Null stays
            // null, which string.Format and concatenation render as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
