/*
 * Process-wide cache of downloaded resource descriptions (DownloadBody), keyed by resource id,
 * with add, remove, lookup and clear.
 */
using System.Collections.Generic;


namespace GarreLor
{
    internal class NetResInfoMgr
    {

        private Dictionary<string, DownloadBody> getNdrResInfo = new Dictionary<string, DownloadBody>();

        private static NetResInfoMgr instance;
        public static NetResInfoMgr Instance
        {
            get
            {

                // Created lazily, without locking.
                if (instance == null)
                {
                    instance = new NetResInfoMgr();
                }
                return instance;
            }
        }


        /// <summary>
        /// 增加下载到信息数据内容
        /// </summary>
        /// <param name="resourceId"></param>
        /// <param name="resInfo"></param>
        internal void AddNetInfo(string resourceId, DownloadBody resInfo)
        {
            // The first entry wins: a second body for the same id is ignored and does not replace
            // the first. A null id throws ArgumentNullException from the dictionary.
            if (!getNdrResInfo.ContainsKey(resourceId))
            {
                getNdrResInfo.Add(resourceId, resInfo);
            }
        }
        /// <summary>
        /// 删除网络请求ResourceId的信息数据信息
        /// </summary>
        /// <param name="resourceId"></param>
        internal void DeleteNetInfo(string resourceId)
        {
            // Null or empty ids return early, and removing an id that is absent does nothing.
            if (string.IsNullOrEmpty(resourceId))
            {
                return;
            }
            if (getNdrResInfo.ContainsKey(resourceId))
            {
                getNdrResInfo.Remove(resourceId);
            }
        }
        /// <summary>
        /// 获取相应的资源数据
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        internal DownloadBody FindResourceInfo(string resourceId)
        {
            // Returns null for an unknown id; a null id throws ArgumentNullException.
            if (getNdrResInfo.ContainsKey(resourceId))
            {
                return getNdrResInfo[resourceId];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 清楚信息
        /// </summary>
        internal void Clear()
        {
            getNdrResInfo.Clear();
        }

    }
}
