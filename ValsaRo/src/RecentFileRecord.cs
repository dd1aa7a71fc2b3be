/*
 * Serializable list of recent files plus a flag marking it as the fixed list; files are identified
 * by their path. A record is valid only when it holds at least one file. Lookups, removal and the
 * newest time each fall back to a default when it is empty.
 */
using SylaTec;
using System;
using UnityEngine;

namespace ValsaRo
{
    [System.Serializable]
    class RecentFileRecord
    {
        public bool isFixed;

        public System.Collections.Generic.List<RecentFileItemData> itemList;

        public RecentFileRecord()
        {
              itemList = new System.Collections.Generic.List<RecentFileItemData>();
        }

        public DateTime GetNewestTime()
        {
            if (this.isValid())
            {
                // Takes the first entry as the newest and reads lastTime as DateTime ticks; an
                // empty record reports the current time.
                return new DateTime(itemList[0].lastTime);
            }
            else
            {
                return DateTime.Now;
            }
        }

        public void ForeachFile(System.Action<RecentFileItemData> action)
        {
            this.itemList.ForEach(action);
        }

        public bool ExistFile(string fileId)
        {
            return this.isValid() && this.itemList.Exists(x => x.GetFileId() == fileId);
        }

        public void InsertFile(int idx,RecentFileItemData file)
        {
            if (itemList==null)
            {
                itemList = new System.Collections.Generic.List<RecentFileItemData>();
            }
            // idx must lie between 0 and the current count, as List.Insert requires.
            itemList.Insert(idx, file);
        }

        public bool RemoveFile(RecentFileItemData file)
        {
            int count = 0;
            if (this.isValid())
            {
                // Removes every entry with the same path, so duplicates go together; it returns
                // true only if at least one entry was removed.
                count = this.itemList.RemoveAll(x => x.GetFileId() == file.GetFileId());
            }
            return count > 0;
        }

        public bool isValid()
        {
            return this.itemList != null && this.itemList.Count > 0;
        }
    }

    [System.Serializable]
    struct RecentFileItemData
    {
        public string filePath;
        public long lastTime;
        public string GetFileId() { return this.filePath; }
    }
}
