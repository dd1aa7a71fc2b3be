using System;
using UnityEngine;
using PriviZo.Network.ContentManager;

namespace EltaTix
{
    /// <summary>
    /// Adapter of a GridDataWidget: says how many items there are, their cell size and builds each
    /// one; calls onDataUpdate when new items are ready.
    /// </summary>
    public abstract class BaseListViewHandler
    {
        public Action onDataUpdate;

        public abstract Vector2 getItemSize();

        public abstract int getItemCount();

        public abstract Transform GetItem(int index, Transform parent);

        public virtual void ClearAll()
        {
        }

        public virtual void OnItemProgressChanged(string identifier, DownloadObjectItem item)
        {
        }

        public virtual void OnItemStatusChanged(DownloadObjectItem item)
        {
        }
    }
}
