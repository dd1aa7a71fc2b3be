using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.MediaComponent
{
    /// <summary>
    /// 媒体元素管理器: the video and audio items that exist, by their root object.
    /// </summary>
    public class ItemManager
    {
        private static ItemManager _instance;
        public static ItemManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ItemManager();
                }
                return _instance;
            }
        }

        public Dictionary<GameObject, ItemVideo> DicItemVideo = new Dictionary<GameObject, ItemVideo>();
        public Dictionary<GameObject, ItemAudio> DicItemAudio = new Dictionary<GameObject, ItemAudio>();

        public void AddItemVideo(GameObject root, ItemVideo item)
        {
            DicItemVideo[root] = item;
        }

        public void RemoveItemVideo(GameObject root)
        {
            DicItemVideo.Remove(root);
        }

        /// <summary>
        /// Null for an object that is no video item's root.
        /// </summary>
        public ItemVideo GetItemVideo(GameObject root)
        {
            ItemVideo item;
            return root != null && DicItemVideo.TryGetValue(root, out item) ? item : null;
        }

        public void AddItemAudio(GameObject root, ItemAudio item)
        {
            DicItemAudio[root] = item;
        }

        public void RemoveItemAudio(GameObject root)
        {
            DicItemAudio.Remove(root);
        }

        public ItemAudio GetItemAudio(GameObject root)
        {
            ItemAudio item;
            return root != null && DicItemAudio.TryGetValue(root, out item) ? item : null;
        }
    }
}
