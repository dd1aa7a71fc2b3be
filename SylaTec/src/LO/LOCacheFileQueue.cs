/*
 * Saves local resources into the cache one at a time, using a static dictionary that maps each
 * waiting instance to its completion callback. Enqueue starts a save only when the queue goes from
 * empty to one entry. Each completed save removes its entry, starts the next waiting entry, and
 * only then calls the callback. Enqueuing an instance that is already waiting or being saved only
 * replaces its callback, and the newest callback is the one invoked.
 */
using PriviZo.DataProvider.BaseData;
using System.Collections.Generic;
using System.Linq;
using GarreLor;

namespace SylaTec.LO
{
    /// <summary>
    /// 本地资源缓存队列
    /// </summary>
    internal class LOCacheFileQueue<T> where T : BaseInstance
    {
        /// <summary>
        /// 待缓存的元素及其回调
        /// </summary>
        private static Dictionary<T, AddLocalResourcesFinish> queue = new Dictionary<T, AddLocalResourcesFinish>();

        /// <summary>
        /// 加入缓存队列
        /// </summary>
        /// <param name="info"></param>
        /// <param name="callback"></param>
        public static void Enqueue(T info, AddLocalResourcesFinish callback)
        {
            if (info == null)
            {
                return;
            }

            // Example: Enqueue(A) on an empty queue starts saving A. Enqueue(B) during that save
            // only waits. Enqueue(A, cb2) during that save starts nothing new and makes cb2 A's
            // callback.
            bool isNew = !queue.ContainsKey(info);
            queue[info] = callback;

            if (isNew && queue.Count == 1)
            {
                var first = queue.ElementAt(0);
                SaveResToCache(first.Key, first.Value);
            }
        }

        /// <summary>
        /// 缓存完成，继续处理队列
        /// </summary>
        /// <param name="info"></param>
        private static void OnSaveComplete(T info)
        {
            if (queue.ContainsKey(info))
            {
                queue.Remove(info);
            }

            if (queue.Count > 0)
            {
                // Takes the entry at the dictionary's last enumeration position, not the first.
                var next = queue.ElementAt(queue.Count - 1);
                SaveResToCache(next.Key, next.Value);
            }
        }

        /// <summary>
        /// 保存资源到缓存
        /// </summary>
        /// <param name="info"></param>
        /// <param name="callback"></param>
        private static void SaveResToCache(T info, AddLocalResourcesFinish callback)
        {
            ResFactory.Instance.SaveLocalResourceToCache(info.Data.AbsolutePath, (resDic, errorMsg) =>
            {
                AddLocalResourcesFinish latest;
                // The callback is read again at completion, so an Enqueue for the same instance
                // during the save overrides the one captured when the save began.
                if (queue.TryGetValue(info, out latest)) callback = latest;
                // Removal and the start of the next save happen before the callback, so the next
                // resource is already saving when the caller is notified.
                OnSaveComplete(info);
                callback?.Invoke(resDic, errorMsg);
            }, null);
        }
    }
}
