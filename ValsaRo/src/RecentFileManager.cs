/*
 * Keeps two lists of recently used files in JSON under the app's persistent data folder: a pinned
 * ("fixed") list and a normal list. Each read loads the file again, falls back to an empty record,
 * sorts entries newest first by lastTime and drops entries whose file no longer exists on disk.
 * Add and remove calls read the list, change it, and write the whole list back, so every change
 * costs a full read and write. File deletion and desktop shortcuts go through AndroidSender on
 * Android; deletion uses System.IO elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using SylaTec;

namespace ValsaRo
{
    class RecentFileManager
    {
        #region property
        private static RecentFileManager _inst = null;
        public static RecentFileManager Instance
        {
            get
            {
                if (_inst == null)
                {
                    lock (_locker)
                    {
                        if (_inst == null)
                        {
                            _inst = new RecentFileManager();
                        }
                    }
                }
                return _inst;
            }
        }

        private static readonly object _locker = new object();

        /// <summary>
        /// Both paths sit under a Record subfolder of Application.persistentDataPath, one JSON file
        /// per list.
        /// </summary>
        private readonly string fixedFilePath = Path.Combine(Application.persistentDataPath, "Record/RecentFile_Fixed.json");
        private readonly string normalFilePath = Path.Combine(Application.persistentDataPath, "Record/RecentFile_Normal.json");

        #endregion

        /// <summary>
        /// 从本地文件系统中删除文件
        /// </summary>
        /// <param name="file"></param>
        public void DeleteFile(RecentFileItemData file, Action<bool> resultAction)
        {
            // The callback gets the result from AndroidSender on Android, or, on other platforms,
            // true when no exception was thrown, which includes the case where the file did not
            // exist.
            if (PlatformUtility.IsAndroid)
            {
                bool isSuccess = AndroidSender.DeleteFile(file.filePath);
                if (resultAction != null)
                    resultAction(isSuccess);
            }
            else
            {
                bool isSuccess = false;
                try
                {
                    if (File.Exists(file.filePath))
                        File.Delete(file.filePath);
                }
                catch (Exception ex)
                {
                    // The flag here marks a failure, so the callback below receives its negation.
                    isSuccess = true;
                    LogHelper.LogError(ex, "");
                }
                if (resultAction != null)
                    resultAction(!isSuccess);
            }
        }

        /// <summary>
        /// 将文件加入到桌面快捷方式中
        /// </summary>
        /// <param name="file"></param>
        public void AddFileToDesk(RecentFileItemData file)
        {
            // Only Android creates a shortcut, with the file path as its identifier; on other
            // platforms the call has no effect.
            if (PlatformUtility.IsAndroid)
            {
                string guid = file.filePath;
                AndroidSender.CreateShortcut(guid);
            }
        }

        /// <summary>
        /// 存在于桌面快捷中
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public bool ExistOnDesk(string fileId)
        {
            // Always reports false; no shortcut state is checked.
            return false;
        }

        /// <summary>
        /// 获取固定的文件列表
        /// </summary>
        /// <returns></returns>
        public RecentFileRecord GetFixedFile()
        {
            RecentFileRecord result = JsonHelper.LoadConfig<RecentFileRecord>(fixedFilePath);
            if (result == null)
                result = new RecentFileRecord();
            result.isFixed = true;
            // Sorts descending by lastTime, e.g. ticks 300, 100, 200 become 300, 200, 100.
            result.itemList.Sort((a, b) => { return b.lastTime.CompareTo(a.lastTime); });
            for (int i = 0; i < result.itemList.Count; i++)
            {
                if (!File.Exists(result.itemList[i].filePath))
                {
                    LogHelper.Log("Not find record file: " + result.itemList[i].filePath, LogHelper.LogType.Warning);
                    // The index is stepped back after RemoveAt so the entry that moved into slot i
                    // is checked too; pruned entries are not written back until the next save.
                    result.itemList.RemoveAt(i);
                    i--;
                }
            }
            return result;
        }

        /// <summary>
        /// 保存固定文件列表
        /// </summary>
        /// <param name="data"></param>
        private void SaveFixedFile(RecentFileRecord data)
        {
            JsonHelper.SaveConfig(data, fixedFilePath);
        }

        /// <summary>
        /// 添加固定文件列表
        /// </summary>
        /// <param name="data"></param>
        public void AddFixedFile(RecentFileItemData data)
        {
            RecentFileRecord record = GetFixedFile();
            // Every entry with the same path is removed before inserting, so a file appears once
            // in the pinned list.
            var oldData = record.itemList.Where(x => x.filePath == data.filePath).ToArray();
            if (oldData.Length != 0)
            {
                for (int i = 0; i < oldData.Length; i++)
                {
                    record.itemList.Remove(oldData[i]);
                }
            }
            // The new entry goes first, but the next load re-sorts by lastTime, so it stays first
            // only if the caller's lastTime is the newest.
            record.InsertFile(0, data);
            SaveFixedFile(record);
        }

        /// <summary>
        /// 移除固定文件
        /// </summary>
        /// <param name="file"></param>
        public bool RemoveFixedFile(RecentFileItemData file)
        {
            RecentFileRecord record = GetFixedFile();
            // Saves only when RemoveFile reports success, so a failed removal leaves the file
            // untouched.
            bool isSuccess = record.RemoveFile(file);
            if (isSuccess)
                SaveFixedFile(record);
            return isSuccess;
        }

        /// <summary>
        /// 固定的文件中是否存在
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public bool ExistFixedFile(string fileId)
        {
            // Reloads and prunes the list from disk on every call.
            return GetFixedFile().ExistFile(fileId);
        }

        /// <summary>
        /// 获取一般的文件列表
        /// </summary>
        /// <returns></returns>
        public RecentFileRecord GetNormalFileList()
        {
            RecentFileRecord result = JsonHelper.LoadConfig<RecentFileRecord>(normalFilePath);
            if (result == null)
                result = new RecentFileRecord();
            // Same loading, sorting and pruning as GetFixedFile, applied to the normal list.
            result.isFixed = false;
            result.itemList.Sort((a, b) => { return b.lastTime.CompareTo(a.lastTime); });
            for (int i = 0; i < result.itemList.Count; i++)
            {
                if (!File.Exists(result.itemList[i].filePath))
                {
                    LogHelper.Log("Not find record file: " + result.itemList[i].filePath, LogHelper.LogType.Warning);
                    result.itemList.RemoveAt(i);
                    i--;
                }
            }
            return result;
        }

        /// <summary>
        /// 保存一般文件列表
        /// </summary>
        /// <param name="data"></param>
        private void SaveNormalFileList(RecentFileRecord data)
        {
            JsonHelper.SaveConfig(data, normalFilePath);
        }

        /// <summary>
        /// 插入到一般文件中
        /// </summary>
        /// <param name="filePath"></param>
        public void AddNormalFile(string filePath)
        {
            try
            {
                RecentFileRecord record = GetNormalFileList();
                RecentFileItemData data = new RecentFileItemData
                {
                    filePath = filePath,
                    lastTime = System.DateTime.Now.Ticks
                };
                // Only the first matching entry is replaced; re-adding a path moves it to the
                // front rather than duplicating it.
                int index = record.itemList.FindIndex(x => x.filePath == filePath);
                if (index < 0)
                {
                    record.InsertFile(0, data);
                }
                else
                {
                    record.itemList.RemoveAt(index);
                    record.InsertFile(0, data);
                }
                SaveNormalFileList(record);
            }
            catch (Exception ex)
            {
                // Any failure while loading, changing or saving is logged and not rethrown, so the
                // caller cannot tell whether the file was recorded.
                LogHelper.LogError(ex, "");
            }

        }

        /// <summary>
        /// 移除一般文件中的文件
        /// </summary>
        /// <param name="file"></param>
        public bool RemoveNormalFile(RecentFileItemData file)
        {
            RecentFileRecord record = GetNormalFileList();
            // Writes the list back only when the removal succeeded.
            bool isSuccess = record.RemoveFile(file);
            if (isSuccess)
                SaveNormalFileList(record);
            return isSuccess;
        }
    }
}
