/*
 * Keeps recent snapshot textures of the current file's pages in a bounded list keyed by page
 * object. Init subscribes to file and snapshot events. A finished snapshot of a page in the
 * current file updates or inserts its entry, trimming the oldest insertions past the limit.
 * Switching files, closing the current file or removing its pages drops entries. GetPageTexture
 * reads the list under the same lock, and Release clears it and unsubscribes, so Init and Release
 * go in pairs.
 */
using PriviZo.PPTPage;
using PriviZo.Snapshot;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SylaTec
{
    /// <summary>
    /// 缓存指定数量的页面快照
    /// </summary>
    public class PageTextureManager
    {
        /// <summary>
        /// One cache entry: a page and the last snapshot texture taken of it.
        /// </summary>
        private class PageTextureCache
        {
            public PageInstance page;
            public Texture texture;
        }

        private static PageTextureManager _instance;

        public static PageTextureManager Instance
        {
            get
            {
                // Double-checked locking creates the single instance on first access.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new PageTextureManager();
                        }
                    }
                }
                return _instance;
            }
        }

        private static readonly object locker = new object();

        /// <summary>
        /// Default limit of 10 entries; SetMaxCacheCount ignores values of 0 or less.
        /// </summary>
        private int cacheCount = 10;

        private readonly List<PageTextureCache> listCaches = new List<PageTextureCache>();

        private PageTextureManager()
        {
        }

        public void Init()
        {
            GalroRo.FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            GalroRo.FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
            GalroRo.FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
            SnapshotManager.Instance.OnSnapshotCompeleted += Instance_OnSnapshotCompeleted;
        }

        public void Release()
        {
            ClearCache();
            GalroRo.FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            GalroRo.FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            GalroRo.FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
            SnapshotManager.Instance.OnSnapshotCompeleted -= Instance_OnSnapshotCompeleted;
        }

        /// <summary>
        /// A lower limit does not trim at once; the list shrinks only when the next new page is
        /// inserted.
        /// </summary>
        public void SetMaxCacheCount(int maxCacheCount)
        {
            if (maxCacheCount > 0)
            {
                this.cacheCount = maxCacheCount;
            }
        }

        public Texture GetPageTexture(PageInstance page)
        {
            Texture texture = null;
            if (page != null)
            {
                lock (listCaches)
                {
                    // Pages are matched with ==, and a page not in the list yields null.
                    for (int i = 0; i < listCaches.Count; i++)
                    {
                        if (listCaches[i].page == page)
                        {
                            texture = listCaches[i].texture;
                            break;
                        }
                    }
                }
            }
            return texture;
        }

        private void Instance_OnSnapshotCompeleted(object sender, SnapshotEventArgs e)
        {
            if (e.Target != null)
            {
                // Only snapshots whose target maps to a page of the current file are cached.
                PageInstance page = GalroRo.FileManager.Instance.GetPage(e.Target as GameObject);
                if (page != null && GalroRo.FileManager.Instance.ContainPage(GalroRo.FileManager.Instance.CurrentFile, page))
                {
                    lock (listCaches)
                    {
                        //查找第一个相同页
                        PageTextureCache pageTextureCache = null;
                        for (int i = 0; i < listCaches.Count; i++)
                        {
                            if (listCaches[i].page == page)
                            {
                                pageTextureCache = listCaches[i];
                                break;
                            }
                        }
                        // New entries go to the end and updates keep their slot, so eviction
                        // follows first insertion, not last use. With limit 10, an 11th page
                        // removes the entry at index 0.
                        if (pageTextureCache == null)
                        {
                            pageTextureCache = new PageTextureCache();
                            pageTextureCache.page = page;
                            listCaches.Add(pageTextureCache);
                            //移除多余的缓存
                            if (listCaches.Count > cacheCount)
                            {
                                listCaches.RemoveRange(0, listCaches.Count - cacheCount);
                            }
                        }
                        pageTextureCache.texture = e.Texture;
                    }
                    // Runs after every cache update, outside the lock.
                    AssetUnloadHelper.UnloadUnusedAssets();
                }
            }
        }

        private void Instance_OnFileSwitchCompeleted(object sender, GalroRo.FileSwitchEventArgs e)
        {
            // A file switch clears the list without unloading assets, unlike closing the current
            // file.
            ClearCache();
        }

        private void Instance_OnFileCloseStart(object sender, GalroRo.FileCloseEventArgs e)
        {
            if (e.File != null && e.File == GalroRo.FileManager.Instance.CurrentFile)
            {
                ClearCache();
                AssetUnloadHelper.UnloadUnusedAssets();
            }
        }

        private void Instance_OnPageRemoved(object sender, GalroRo.PageRemoveEventArgs e)
        {
            if (e.File != null && e.File == GalroRo.FileManager.Instance.CurrentFile && e.Pages != null && e.Pages.Count > 0)
            {
                lock (listCaches)
                {
                    // Iterating backwards keeps RemoveAt from shifting entries that are still to
                    // be checked.
                    for (int i = listCaches.Count - 1; i >= 0; i--)
                    {
                        if (e.Pages.Contains(listCaches[i].page))
                        {
                            listCaches.RemoveAt(i);
                        }
                    }
                }
                AssetUnloadHelper.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Clearing drops references only; callers unload assets themselves where needed.
        /// </summary>
        public void ClearCache()
        {
            lock (listCaches)
            {
                listCaches.Clear();
            }
        }
    }
}
