/*
 * Wraps FileCacheClient with lookups keyed by resource id and file tag, plus save and delete
 * helpers for file and logo records. Most getters call one of the find methods and return one
 * field of the record, or an empty string when there is none. Saving first deletes the matching
 * record, so a new save replaces it. An empty file tag is treated as "source" when saving and when
 * searching, so records saved without a tag are found without one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ResTransfer.FileCache
{
    /// <summary>
    /// 缓存管理工具
    /// </summary>
    public class FileCacheMgr
    {
       
        /// <summary>
        /// Relative base for the sub-folder names below, which are built from it when an instance
        /// is created: CACHE_LOGO_PATH is "cache/logo/".
        /// </summary>
        private static string CACHE_PATH = "cache/";

        public readonly string CACHE_LOGO_PATH = CACHE_PATH + "logo/";

        public readonly string CACHE_FILE_PATH = CACHE_PATH + "file/";

        public readonly string CACHE_PLUGIN_PATH = CACHE_PATH + "plugin/";

        public readonly string CACHE_OTHER_PATH = CACHE_PATH + "other/";


        /// <summary>
        /// 单件对象
        /// </summary>
        private static FileCacheMgr m_Instance = null;

        /// <summary>
        /// Created on first access; every caller shares the one manager.
        /// </summary>
        public static FileCacheMgr Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new FileCacheMgr();
                }
                return m_Instance;
            }
        }

        public void Init(string dataPath)
        {
            // The client's Init must come first, because it loads the records that every lookup
            // here reads.
            FileCacheClient.Instance.Init(dataPath);
            SetCachePath();
        }




        public void CheckCache()
        {
            FileCacheClient.Instance.CheckCache();
        }

        /// <summary>
        /// 通过资源ID获取文件路径
        /// </summary>
        public string GetFilePathByResourceId(string resourceId, string fileTag = "", string filesize = "", string md5code = "")
        {
            // Returns "" rather than null when no record matches.
            FileCacheData cache = FindFileCacheByResourceId(resourceId, fileTag, filesize, md5code);
            if (cache != null)
            {
                return cache.FilePath;
            }
            return "";
        }

        /// <summary>
        /// 通过资源ID获取文件上次更新时间
        /// </summary>
        public string GetLastTimeByResourceId(string resourceId, string fileTag = "", string filesize = "", string md5code = "")
        {
            FileCacheData cache = FindFileCacheByResourceId(resourceId, fileTag, filesize, md5code);
            if (cache != null)
            {
                return cache.CreateTime;
            }
            return "";
        }

        /// <summary>
        /// 通过资源ID获取文件md5
        /// </summary>
        public string GetMD5ByResourceId(string resourceId, string fileTag = "", string filesize = "", string md5code = "")
        {
            FileCacheData cache = FindFileCacheByResourceId(resourceId, fileTag, filesize, md5code);
            if (cache != null)
            {
                return cache.md5;
            }
            return "";
        }

        /// <summary>
        /// 通过资源ID获取logo路径
        /// </summary>
        public string GetLogoPathByResourceId(string resourceId)
        {
            // Logo lookups go by resource id alone; tag, size and md5 play no part.
            FileCacheData cache = FindLogoCacheByResourceId(resourceId);
            if (cache != null)
            {
                return cache.FilePath;
            }
            return "";
        }

        /// <summary>
        /// 通过资源ID获取logo上次更新时间
        /// </summary>
        public string GetLogoLastTimeResourceId(string resourceId)
        {
            FileCacheData cache = FindLogoCacheByResourceId(resourceId);
            if (cache != null)
            {
                return cache.CreateTime;
            }
            return "";
        }

        /// <summary>
        /// 通过ID查找缓存
        /// </summary>
        public FileCacheData FindCacheById(string id)
        {
            return FileCacheClient.Instance.FindCacheById(id);
        }


        /// <summary>
        /// 通过资源ID查找缓存
        /// </summary>
        public FileCacheData FindFileCacheByResourceId(string resourceId, string filetag = "", string filesize = "", string md5code = "", string createtime = "")
        {
            // Works on a copy of the client's list from GetAllCacheDatas.
            List<FileCacheData> allDatas = FileCacheClient.Instance.GetAllCacheDatas();
            if (string.IsNullOrEmpty(filetag))
            {
                filetag = "source";
            }
            // Both branches match on resource id and tag and skip logo records. md5code, filesize
            // and createtime do not take part, so the first record for the pair is returned.
            if (string.IsNullOrEmpty(md5code))
            {
                return allDatas.FirstOrDefault(o => o.ResourceId == resourceId && o.FileTag == filetag && !o.IsLogo);
            }
            else
            {
                return allDatas.FirstOrDefault(o => o.ResourceId == resourceId && o.FileTag == filetag && !o.IsLogo);
            }
        }

        /// <summary>
        ///  查找图片缓存
        /// </summary>
        public FileCacheData FindLogoCacheByResourceId(string resourceId)
        {
            return FileCacheClient.Instance.FindLogoCacheByResourceId(resourceId);
        }


        /// <summary>
        /// 存储文件缓存
        /// </summary>
        public void SaveFileCache(string id, string resourceId, string filePath, string filetag = "", string filesize = "", string md5 = "", string createtime = "")
        {
            if (string.IsNullOrEmpty(filetag))
            {
                filetag = "source";
            }
            // Removes the existing record for this resource and tag before adding, so each save
            // leaves the new record in place of the old one; only the first matching record is
            // removed per call.
            DelFileCache(resourceId, filetag, filesize, md5, createtime);
            // false marks this as a file record, so logo lookups do not find it.
            FileCacheClient.Instance.AddFileCache(id, resourceId, filetag, filesize, filePath, md5, createtime, false);
        }

        /// <summary>
        /// 存储logo缓存
        /// </summary>
        public void SaveLogoCache(string id, string resourceId, string filePath, string createtime)
        {
            DelLogoCache(resourceId);
            // Logo records are stored with empty tag, size and md5 and with IsLogo set, which
            // keeps them out of file lookups.
            FileCacheClient.Instance.AddFileCache(id, resourceId, "", "", filePath, "", createtime, true);
        }

        /// <summary>
        /// 删除缓存
        /// </summary>
        public void DelCache(string id)
        {
            // Deletes by record id, not by resource id.
            FileCacheClient.Instance.DelFileCache(id);
        }


        /// <summary>
        /// 删除文件缓存
        /// </summary>
        public void DelFileCache(string resourceId, string filetag, string filesize = "", string md5code = "", string createtime = "")
        {
            FileCacheData data = FindFileCacheByResourceId(resourceId, filetag, filesize, md5code, createtime);
            if (data != null)
            {
                // The record is deleted by its id, which also removes any other table rows sharing
                // that id.
                FileCacheClient.Instance.DelFileCache(data.Id);
            }
        }

        /// <summary>
        /// 删除缓存logo
        /// </summary>
        public void DelLogoCache(string resourceId)
        {
            FileCacheData data = FindLogoCacheByResourceId(resourceId);
            if (data != null)
            {
                FileCacheClient.Instance.DelFileCache(data.Id);
            }

        }



        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // Closes the database connection held by SqlClient; the loaded records stay in memory.
            FileCacheClient.Instance.Close();
        }




        void SetCachePath()
        {
            FileCacheClient.Instance.GetDataPath();
        }

        private void CreateDirectory(string path)
        {
            if (!path.Contains("jar:file"))
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
        }

    }
}
