/*
 * Keeps an in-memory list of cache records that mirrors a database table through SqlClient. Init
 * opens the database and loads every row once. After that, reads are answered from the list, while
 * adds, deletes and updates change both the list and the table. CheckCache drops records whose
 * files no longer exist on disk. Init must run before the other methods, since they use SqlClient
 * and the loaded list.
 */
using ResTransfer.SQL;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ResTransfer.FileCache
{
    /// <summary>
    /// 缓存系统客户端
    /// </summary>
    public class FileCacheClient
    {
        /// <summary>
        /// 单件对象
        /// </summary>
        private static FileCacheClient m_Instance;

        /// <summary>
        /// 缓存系统客户端单例对象
        /// </summary>
        public static FileCacheClient Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FileCacheClient();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Set only after a successful Init; later Init calls, even with another path, do nothing.
        /// </summary>
        private bool isInit = false;
        private string DataPath;
        private string DbName;

        /// <summary>
        /// 缓存的所有数据
        /// </summary>
        private List<FileCacheData> cacheAllData = new List<FileCacheData>();

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(string dataPath)
        {
            if (!isInit)
            {
                this.DataPath = dataPath;
                // An empty path throws before isInit is set, so Init can be retried.
                if (string.IsNullOrEmpty(DataPath)) throw new System.ArgumentNullException("DataPath is Empty");
                if (!Directory.Exists(DataPath))
                {
                    try
                    {
                        Directory.CreateDirectory(DataPath);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }

                // The database is opened in the data directory under the name "ResCache" before
                // the table is created and read.
                SqlClient.Instance.Init(dataPath, "ResCache");
                LoadAllCache();
                isInit = true;
            }

        }


        public string GetDataPath()
        {
            return DataPath;
        }


        public List<FileCacheData> GetAllCacheDatas()
        {
            // A new list holding the same record objects: adding or removing items does not touch
            // the cache, but changing a record's fields does.
            return new List<FileCacheData>(cacheAllData.ToArray());
        }


        /// <summary>
        /// 加载缓存数据
        /// </summary>
        private void LoadAllCache()
        {
            cacheAllData.Clear();
            // The table command runs before the select; the rows read then replace the in-memory
            // list.
            SqlClient.Instance.CreateTable<FileCacheData>().DoCommand();
            cacheAllData = SqlClient.Instance.Select().DoRead<FileCacheData>();
        }

        public void CheckCache()
        {
            foreach (var item in cacheAllData)
            {
                if (!File.Exists(item.FilePath))
                {
                    // invalid has no Column attribute and lives only in memory; here it marks
                    // records whose file path no longer points to a file.
                    item.invalid = true;
                }
            }

            var invalidDatas = cacheAllData.Where(o => o.invalid).ToList();
            foreach (var item in invalidDatas)
            {
                SqlClient.Instance.Delete<FileCacheData>().Where("id='" + EscapeSql(item.Id) + "'").DoCommand();
            }

            // The list is rebuilt only after the rows are deleted, keeping memory and table in
            // step.
            cacheAllData = cacheAllData.Where(o => !o.invalid).ToList();
        }

        /// <summary>
        /// 增加缓存
        /// </summary>
        public void AddFileCache(string id, string resourceId, string filetag, string filesize, string filePath, string md5code, string createtime, bool isLogo)
        {
            FileCacheData data = new FileCacheData();
            data.Id = id;
            data.ResourceId = resourceId;
            data.FileTag = filetag;
            data.size = filesize;
            data.FilePath = filePath;
            data.md5 = md5code;
            data.CreateTime = createtime;
            data.IsLogo = isLogo;
            data.invalid = false;
            // There is no duplicate check: a second record with the same id is appended, and
            // lookups by id return the first one.
            cacheAllData.Add(data);
            SqlClient.Instance.Insert<FileCacheData>(data).DoCommand();
        }

        /// <summary>
        /// 删除特定的缓存
        /// </summary>
        public void DelFileCache(string id)
        {
            FileCacheData findData = cacheAllData.FirstOrDefault(o => o.Id == id);
            if (findData != null)
            {
                // Only the first in-memory match is removed. The database delete below removes
                // every row with this id, and it runs even when nothing was found in memory.
                cacheAllData.Remove(findData);
            }

            SqlClient.Instance.Delete<FileCacheData>().Where("id='" + EscapeSql(id) + "'").DoCommand();

        }

        /// <summary>
        /// 更新特定的缓存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="filePath"></param>
        /// <param name="version"></param>
        public void UpdateCache(string id, string filePath, string version)
        {
            foreach (var item in cacheAllData)
            {
                if (item.Id == id)
                {
                    // Every in-memory record with this id gets the new path.
                    item.FilePath = filePath;
                }
            }
            // Only FilePath changes in memory; create_time is written to the database alone, so
            // CreateTime in memory keeps its old value until reload. The table has no version column.
            string setParams = string.Format("file_path='{0}', create_time='{1}'", EscapeSql(filePath), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            SqlClient.Instance.Update<FileCacheData>().SetParamValue(setParams).Where("id='" + EscapeSql(id) + "'").DoCommand();
        }


        /// <summary>
        /// 查找缓存
        /// </summary>
        /// <returns></returns>
        public FileCacheData FindCacheById(string id)
        {
            return cacheAllData.FirstOrDefault(o => o.Id == id);
        }

        /// <summary>
        ///  查找文件缓存
        /// </summary>
        public FileCacheData FindFileCacheByResourceId(string resourceId, string filetag, string md5code)
        {
            // All three values must match exactly, and logo records are excluded.
            return cacheAllData.FirstOrDefault(o => o.ResourceId == resourceId && o.FileTag == filetag && o.md5 == md5code && !o.IsLogo);
        }

        /// <summary>
        ///  查找图片缓存
        /// </summary>
        public FileCacheData FindLogoCacheByResourceId(string resourceId)
        {
            return cacheAllData.FirstOrDefault(o => o.ResourceId == resourceId && o.IsLogo);
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            SqlClient.Instance.CloseConnection();
        }

        private static string EscapeSql(string value)
        {
            // Doubles single quotes so values can sit inside '...' literals: a'b becomes a''b, and
            // null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
