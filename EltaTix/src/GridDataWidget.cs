/*
 * Shows a handler's items in a GridLayoutGroup under "Viewport/Content" and relays download
 * progress and status events from HttpDownloadBigFileManager to that handler. Awake finds the
 * content container and subscribes to both events, and OnDestroy unsubscribes. SetDataAdapter
 * sizes the grid from the handler and the style and points the handler's onDataUpdate at
 * InsertItems, so items only appear after it is called. Events arriving before a handler is set
 * are dropped by the null checks.
 */
using UnityEngine;
using UnityEngine.UI;
using PriviZo.Network.ContentManager;

namespace EltaTix
{
    public class GridDataWidget : MonoBehaviour
    {
        public BaseListViewHandler _baseListViewHandler = null;
        private RectTransform _containerTr;

        void Awake()
        {
            Debug.LogFormat("GridDataWidget OnEnter");
            _containerTr = transform.Find("Viewport/Content").GetComponent<RectTransform>();
            HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.AddListener(OnItemProgressChanged);
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.AddListener(OnItemStatusChanged);

        }

        private void OnDestroy()
        {
            HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.RemoveListener(OnItemProgressChanged);
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.RemoveListener(OnItemStatusChanged);
        }

        /// <summary>
        /// 设置Adapter
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="lv2Style"></param>
        public void SetDataAdapter(BaseListViewHandler handler,ResourceListStyle.Lv2Style lv2Style)
        {
            _baseListViewHandler = handler;
            GridLayoutGroup grid = _containerTr.GetComponent<GridLayoutGroup>();
            grid.cellSize = _baseListViewHandler.getItemSize();
            grid.constraintCount = lv2Style.ColumnCount;
            grid.spacing = new Vector2(lv2Style.Spacing.x, lv2Style.Spacing.y);

            // Replaces any earlier onDataUpdate delegate, so only the last widget given this
            // handler receives its updates.
            _baseListViewHandler.onDataUpdate = InsertItems;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void ClearAll()
        {
            // Children are destroyed first, then the handler is told to clear its own data; with
            // no handler set, only the children go.
            if (_containerTr.childCount > 0)
            {
                for (int i = _containerTr.childCount - 1; i > -1; i--)
                {
                    GameObject.Destroy(_containerTr.GetChild(i).gameObject);
                }
            }

            //触发ClearAll
            _baseListViewHandler?.ClearAll();
        }

        private void InsertItems()
        {
            // Each update requests every item from index 0 and appends it; children already in the
            // container are not removed here.
            int count = _baseListViewHandler.getItemCount();
            for (int i = 0; i < count; i++)
            {
                Transform item=_baseListViewHandler.GetItem(i, _containerTr);
                // false keeps the item's local layout values instead of its world position when it
                // moves under the grid.
                item.SetParent(_containerTr, false);
            }
        }

        protected virtual void OnItemProgressChanged(string identifier, DownloadObjectItem item)
        {
            _baseListViewHandler?.OnItemProgressChanged(identifier, item);
        }

        protected virtual void OnItemStatusChanged(DownloadObjectItem newItem)
        {
            _baseListViewHandler?.OnItemStatusChanged(newItem);
        }
    }

}
