/*
 * Keeps a process-wide map from each file to a scene identifier string and reports a file as
 * changed when its stored identifier differs from the scene controller's default scene data
 * identifier. A lazily created singleton holds the map, and every read or write of it takes a lock
 * on the dictionary, so calls to Add, Remove, Contains, IsDirty and Clear are serialized.
 */
using PriviZo.DataProvider;
using PriviZo.PPTFile;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 文件场景数据记录
    /// </summary>
    public class FileSceneRecord
    {
        static FileSceneRecord _instance;
        public static FileSceneRecord Instance
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from
                // creating two instances.
                if (null == _instance)
                {
                    lock (Locker)
                    {
                        if (null == _instance)
                        {
                            _instance = new FileSceneRecord();
                        }
                    }
                }

                return _instance;
            }
        }

        static readonly object Locker = new object();


        readonly Dictionary<FileInstance, string> _sceneDict = new Dictionary<FileInstance, string>();

        FileSceneRecord() { }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="file"></param>
        /// <param name="sceneGuid"></param>
        public void Add(FileInstance file, string sceneGuid)
        {
            // A null file or a null or empty identifier is ignored without error.
            if (null != file && !string.IsNullOrEmpty(sceneGuid))
            {
                lock (_sceneDict)
                {
                    // Indexer assignment overwrites an existing entry, so adding the same file
                    // twice keeps only the latest identifier.
                    _sceneDict[file] = sceneGuid;
                }
            }
        }
        /// <summary>
        /// 移除记录
        /// </summary>
        /// <param name="file"></param>
        public void Remove(FileInstance file)
        {
            if (null != file)
            {
                lock (_sceneDict)
                {
                    if (_sceneDict.ContainsKey(file))
                    {
                        _sceneDict.Remove(file);
                    }
                }
            }
        }
        /// <summary>
        /// 是否包含文件的记录
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool Contains(FileInstance file)
        {
            var ret = false;

            if (null != file)
            {
                lock (_sceneDict)
                {
                    ret = _sceneDict.ContainsKey(file);
                }
            }

            return ret;
        }

        /// <summary>
        /// 文件是否有变化
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool IsDirty(FileInstance file)
        {
            bool ret = false;

            if (null != file)
            {
                lock (_sceneDict)
                {
                    if (_sceneDict.ContainsKey(file))
                    {
                        // A file with no record counts as not dirty; a stored "a" against a
                        // default of "b" gives true, equal strings give false. The controller is
                        // queried while the lock is held.
                        ret = _sceneDict[file] != SylaTec.PPTSceneController.Instance.GetDefaultSceneDataGuid();
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// 清除记录
        /// </summary>
        public void Clear()
        {
            lock (_sceneDict)
            {
                _sceneDict.Clear();
            }
        }
    }
}
