/*
 * Recycles item views for a ScrollRect that scrolls on one axis, so only items whose data index
 * falls inside the viewport plus OffsetItem buffer lines are active children of the content; the
 * rest are deactivated on a stack for reuse. SetDataList copies the data and schedules
 * WaitAMoment. One frame later, WaitAMoment counts the items per line across the cross axis, sizes
 * the content in Reset, then calls RefreshItem. Each scroll value change also calls RefreshItem,
 * which first reassigns and places views (RefreshItemPosition) and then pushes data into them
 * (RefreshItemData). EnableItem and DisableItem let subclasses attach and detach per-item
 * behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace SylaTec
{
    /// <summary>
    /// BaseItem：可以继承当前类实现特定效果
    /// BaseListData<TData>：列表和BaseItem都应当是在使用TData存储数据
    /// 左右滚动列表使用              ← →，需要设置对应padding和间距参数
    /// 上下滚动列表使用箭头          ↑ ↓
    /// 回弹效果的影响：当列表滚动到底部的时候，继续滚动会发生回弹效果，ScrollRect内部会根据回弹量计算normalizedPosition，
    ///     所以刷新控件的时候放在OnValueChanged事件里更加合理
    /// 《当前版本不支持横竖同时操作暂时用不到》 但是有需求时扩展功能非常简单，SwitchDirection方法对横竖方向进行分类计算即可。
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class BaseLoopList<TItem, TData> : UIBehaviour where TItem : BaseLoopItem<TData>
    {
        protected ScrollRect ScrollRect;
        /// <summary>
        /// Holds a copy of the caller's list, so later changes to that list do not reach the view
        /// until SetDataList is called again.
        /// </summary>
        protected List<TData> DataList = new List<TData>();
        /// <summary>
        /// Active views; each one carries the data index it shows through GetIndex/SetIndex. Views
        /// move between this list and PoolItems only through AddItemToPools and GetItemFromPools.
        /// </summary>
        protected readonly List<TItem> ShowingItems = new List<TItem>();
        protected readonly Stack<TItem> PoolItems = new Stack<TItem>();
        /// <summary>
        /// Set once in Awake. If both axes or neither axis can scroll, only an error is logged and
        /// the field keeps the enum default, Horizontal.
        /// </summary>
        protected Direction direction;
        /// <summary>
        /// Template cloned for each view. Its rect size is the cell size, and its anchoredPosition
        /// gives the starting cross-axis coordinate of the first line.
        /// </summary>
        public RectTransform ItemPrefabRT;
        /// <summary>
        /// Used both as the gap between lines along the scroll axis and as the gap between items
        /// within a line.
        /// </summary>
        public float ItemSpacing;
        public float TopPadding, BottomPadding;
        public float LeftPadding, RightPadding;
        /// <summary>
        /// Number of extra item-plus-spacing lengths added to the viewport length, so views just
        /// outside the visible area are prepared ahead of time.
        /// </summary>
        public int OffsetItem;
        /// <summary>
        /// Items per line across the cross axis. Zero means not yet computed, and Reset and
        /// RefreshItemPosition then do nothing. Once it is positive, GetLine keeps it, so a later
        /// viewport resize does not change it.
        /// </summary>
        private int _lineCount = 0;

        #region Awake相关
        protected override void Awake()
        {
            ScrollRect = GetComponent<ScrollRect>();
            // Every scroll change, including elastic bounce past the ends, is routed into
            // OnScrollUpdate.
            ScrollRect.onValueChanged.AddListener(OnScrollUpdate);
            if (ScrollRect.horizontal && !ScrollRect.vertical)
            {
                direction = Direction.Horizontal;
            }
            else if (!ScrollRect.horizontal && ScrollRect.vertical)
            {
                direction = Direction.Vertical;
            }
            else
            {
                Debug.LogError("BaseList暂时不支持横竖同时操作");
            }

            //禁用布局冲突组件
            DisableConfictComponent();
        }

        /// <summary>
        /// Positions come from RefreshItemPosition and the content size from Reset, so an enabled
        /// LayoutGroup or ContentSizeFitter on the content would overwrite them. All such
        /// components on the content are switched off.
        /// </summary>
        protected virtual void DisableConfictComponent()
        {
            //禁用布局冲突组件
            var layouts = ScrollRect.content.GetComponents<LayoutGroup>();
            if (layouts != null && layouts.Length > 0)
            {
                //循环禁用
                foreach (var layout in layouts)
                {
                    layout.enabled = false;
                }
            }

            var contentSizeFitters = ScrollRect.content.GetComponents<ContentSizeFitter>();
            if (contentSizeFitters != null && contentSizeFitters.Length > 0)
            {
                //循环禁用
                foreach (var fitter in contentSizeFitters)
                {
                    fitter.enabled = false;
                }
            }
        }
        #endregion

        #region 设置列表数据
        /// <summary>
        /// 设置数据列表
        /// </summary>
        /// <param name="list"></param>
        public virtual void SetDataList(List<TData> list)
        {
            // A null or empty list returns before clearing, so the previous data and views stay as
            // they were.
            if (list == null || list.Count <= 0) return;
            DataList.Clear();
            DataList.AddRange(list);
            // The layout work is deferred one frame through WaitAMoment rather than done here.
            LordeMex.Task.CreateTask(WaitAMoment(), true);
        }

        /// <summary>
        /// 等待一帧刷新列表
        /// </summary>
        private System.Collections.IEnumerator WaitAMoment()
        {
            //确保自动布局组件先计算完布局
            yield return null;

            //获得横或者竖方向能放下多少个Item
            GetLine();

            //设置滚动视图的大小
            Reset();

            //刷新Item的位置和数据
            RefreshItem();
        }

        protected void Reset()
        {
            if (_lineCount == 0) return;

            // Converts the item count to lines along the scroll axis. For example, 10 items with
            // _lineCount 3 give 4 lines. Width 100, spacing 10 and padding 5 + 5 then give 4*100 +
            // 3*10 + 10 = 440. Max(count - 1, 0) keeps the spacing term from going negative when
            // there are no items.
            int count = Mathf.CeilToInt((float)DataList.Count / _lineCount);
            if (direction == Direction.Horizontal)
            {
                //设置横向滚动进度为最左边
                ScrollRect.horizontalNormalizedPosition = 0;

                //计算滚动视图的实际宽度
                var width = ItemPrefabRT.rect.width;
                var contentWidth = count * width + (Mathf.Max(count - 1, 0) * ItemSpacing) + LeftPadding + RightPadding;
                ScrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentWidth);
            }
            else
            {
                //设置纵向滚动进度为最上边
                ScrollRect.verticalNormalizedPosition = 1;

                //计算滚动视图的实际高度
                var height = ItemPrefabRT.rect.height;
                var contentHeight = count * height + (Mathf.Max(count - 1, 0) * ItemSpacing) + TopPadding + BottomPadding;
                ScrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, contentHeight);
            }
        }
        #endregion

        #region 滚动事件
        /// <summary>
        /// Refreshes when the content is longer than the viewport, or when the normalized value is
        /// more than 0.001 away from both 0 and 1. The &amp;&amp; pair binds tighter than the ||.
        /// </summary>
        protected void OnScrollUpdate(Vector2 vector2)
        {
            //默认方向事件
            switch (direction)
            {
                case Direction.Horizontal:
                    //计算完布局后，当Viewport的宽度小于Content的宽度时，表示可以水平滚动
                    //当滚动的值不在两端时，同样刷新数据组件
                    if (ScrollRect.viewport.rect.width < ScrollRect.content.rect.width ||
                        Math.Abs(vector2.x) > 0.001 && Math.Abs(vector2.x - 1f) > 0.001)
                    {
                        RefreshItem();
                    }
                    break;
                case Direction.Vertical:
                    //计算完布局后，当Viewport的高度小于Content的高度时，表示可以垂直滚动
                    //当滚动的值不在两端时，同样刷新数据组件
                    if (ScrollRect.viewport.rect.height < ScrollRect.content.rect.height ||
                        Math.Abs(vector2.y) > 0.001 && Math.Abs(vector2.y - 1f) > 0.001)
                    {
                        RefreshItem();
                    }
                    break;
            }
        }

        /// <summary>
        /// 刷新Item的位置和显示数据
        /// </summary>
        protected virtual void RefreshItem()
        {
            RefreshItemPosition();

            RefreshItemData();
        }
        #endregion

        #region 用于刷新Item位置和对象池存储操作
        /// <summary>
        /// 刷新Item的位置和对象池
        /// </summary>
        protected virtual void RefreshItemPosition(bool forceRefreshPos = false)
        {
            try
            {
                //获取需要显示的第一个数据的索引和最后一个数据的索引
                //计算当前滚动条滚动的像素和列表右下角的间距
                float viewSize, viewOrigin, viewBottom;

                //计算第一个和最后一个Item的索引
                //LeftRight列表：index = 横坐标 / Item宽度
                //UpDown列表：index = 纵坐标 / Item高度
                int startIndex, endIndex;

                //计算行列数量
                if (_lineCount == 0) return;

                if (direction == Direction.Horizontal)
                {
                    viewSize = ScrollRect.content.rect.width;//计算content的宽度
                    var viewPortSize = ScrollRect.viewport.rect.width + OffsetItem * (ItemPrefabRT.rect.width + ItemSpacing);//获取额定显示区域加上缓冲区宽度
                    var maxOffset = viewSize - viewPortSize;
                    // When the content is shorter than the window, the origin is pinned to 0, so
                    // the first lines are shown.
                    viewOrigin = ScrollRect.horizontalNormalizedPosition * (viewSize < viewPortSize ? 0 : maxOffset);
                    viewBottom = viewOrigin + viewPortSize;

                    startIndex =
                        Mathf.FloorToInt(viewOrigin / (ItemPrefabRT.rect.width + ItemSpacing));
                    endIndex =
                        Mathf.FloorToInt(viewBottom / (ItemPrefabRT.rect.width + ItemSpacing));
                }
                else
                {
                    viewSize = ScrollRect.content.rect.height;//计算content的高度
                    var viewPortSize = ScrollRect.viewport.rect.height + OffsetItem * (ItemPrefabRT.rect.height + ItemSpacing);//获取额定显示区域加上缓冲区高度
                    var maxOffset = viewSize - viewPortSize;
                    // Vertical normalized position 1 is the top, so it is inverted to measure the
                    // distance scrolled down from the top.
                    viewOrigin = (1 - ScrollRect.verticalNormalizedPosition) * (viewSize < viewPortSize ? 0 : maxOffset);
                    viewBottom = viewOrigin + viewPortSize;

                    startIndex =
                        Mathf.FloorToInt(viewOrigin / (ItemPrefabRT.rect.height + ItemSpacing));
                    endIndex =
                        Mathf.FloorToInt(viewBottom / (ItemPrefabRT.rect.height + ItemSpacing));
                }

                // Turns line numbers into data indices: the first item of the start line and the
                // last item of the end line.
                startIndex = startIndex * _lineCount;
                endIndex = endIndex * _lineCount + _lineCount - 1;
                //矫正Item的索引值
                if (DataList.Count == 0)
                {
                    startIndex = -1;
                }
                else
                {
                    if (startIndex < 0)
                        startIndex = 0;
                    else if (startIndex + 1 >= DataList.Count)
                        startIndex = DataList.Count - 1;
                }

                if (DataList.Count == 0)
                {
                    endIndex = -1;
                }
                else
                {
                    if (endIndex < 0)
                        endIndex = 0;
                    else if (endIndex + 1 >= DataList.Count)
                        endIndex = DataList.Count - 1;
                }

                //遍历当前展示的组件对象，移除超出范围的组件到对象池
                for (int i = ShowingItems.Count - 1; i >= 0; i--)
                {
                    if (ShowingItems[i].GetIndex() < startIndex || ShowingItems[i].GetIndex() > endIndex)
                    {
                        AddItemToPools(ShowingItems[i]);
                    }
                }

                if (startIndex < 0 || endIndex < 0)
                    return;

                //将要刷新的索引和现有的索引对比是否一样
                List<int> sameIndex = new List<int>();
                List<TItem> sameItem = new List<TItem>();
                Queue<TItem> diffItem = new Queue<TItem>();
                ShowingItems.ForEach(item =>
                {
                    var index = item.GetIndex();
                    if (index >= startIndex && index <= endIndex)
                    {
                        sameIndex.Add(index);
                        sameItem.Add(item);
                    }
                    else
                    {
                        diffItem.Enqueue(item);
                    }
                });

                //Item的坐标计算，在左边和上边添加偏量LeftPadding和TopPadding
                for (int showIndex = startIndex; showIndex <= endIndex; showIndex++)
                {
                    TItem item;
                    bool newAdd = false;
                    if (sameIndex.Contains(showIndex))
                    {
                        item = sameItem[sameIndex.IndexOf(showIndex)];
                    }
                    else if (diffItem.Count != 0)
                    {
                        item = diffItem.Dequeue();
                    }
                    else
                    {
                        item = GetItemFromPools();
                        newAdd = true;
                    }

                    // A reused view already at this index keeps its position unless
                    // forceRefreshPos is set. New views from the pool are always placed.
                    if (!(forceRefreshPos | newAdd) && item.GetIndex() == showIndex)
                        continue;

                    //根据Index计算该项数据的行号和列号
                    //用RectTransform的pivot参数来计算:
                    //x = (Item宽度 + 间距) * (Index / LineCount) + LeftPadding + pivot.x * Item宽度
                    //列为Index % LineCount
                    var line = showIndex % _lineCount;//列
                    var row = showIndex / _lineCount;//行

                    var rt = item.transform as RectTransform;
                    if (rt != null)
                    {
                        if (direction == Direction.Horizontal)
                        {
                            // Moves right one cell-plus-spacing per row, after the left padding,
                            // and adds the pivot share of the width. Lines go downward from the
                            // prefab's own y.
                            var x = (ItemPrefabRT.rect.width + ItemSpacing) * row;
                            x += LeftPadding;
                            x += rt.pivot.x * ItemPrefabRT.rect.width;
                            var y = ItemPrefabRT.anchoredPosition.y - (ItemPrefabRT.rect.height + ItemSpacing) * line;
                            rt.anchoredPosition = new Vector2(x, y);
                        }
                        else
                        {
                            // y is measured downward from the top, including the top padding and
                            // the part of the height above the pivot, then stored negated. Lines
                            // go rightward from the prefab's own x.
                            var y = (ItemPrefabRT.rect.height + ItemSpacing) * row;
                            y += TopPadding;
                            y += (1 - rt.pivot.y) * ItemPrefabRT.rect.height;
                            var x = ItemPrefabRT.anchoredPosition.x + (ItemPrefabRT.rect.width + ItemSpacing) * line;
                            rt.anchoredPosition = new Vector2(x, -y);

                        }
                    }
                    // Renames the GameObject to its data index, then records the index the view
                    // now stands for.
                    item.name = showIndex.ToString();
                    item.SetIndex(showIndex);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
        }

        /// <summary>
        /// 刷新Item显示的数据
        /// </summary>
        protected virtual void RefreshItemData()
        {
            // Every shown view whose index is below DataList.Count receives its data again, even
            // if it did not move. The item test also skips destroyed Unity objects.
            if (ShowingItems.Count > 0)
            {
                foreach (var item in ShowingItems)
                {
                    if (item && DataList.Count > item.GetIndex())
                    {
                        item.SetData(DataList[item.GetIndex()]);
                    }
                }
            }
        }
        #endregion

        #region 连锁方法，通过范型方法实现扩展
        /// <summary>
        /// Adding one spacing before dividing accounts for n items needing only n - 1 gaps. For
        /// example, viewport width 500, padding 10 + 10, spacing 20 and item width 100 give (500 -
        /// 20 + 20) / 120 = 4.16, which truncates to 4. Any result below 1 becomes 1.
        /// </summary>
        private void GetLine()
        {
            if (_lineCount > 0) return;
            if (direction == Direction.Horizontal)
            {
                _lineCount =
                    (int)((ScrollRect.viewport.rect.height - TopPadding - BottomPadding + ItemSpacing) /
                          (ItemPrefabRT.rect.height + ItemSpacing));
            }
            else
            {
                _lineCount = (int) ((ScrollRect.viewport.rect.width - LeftPadding - RightPadding + ItemSpacing) /
                                    (ItemPrefabRT.rect.width + ItemSpacing));
            }

            _lineCount = _lineCount <= 0 ? 1 : _lineCount;
        }
        #endregion

        #region 对象池治理
        /// <summary>
        /// 添加到对象池
        /// </summary>
        private void AddItemToPools(TItem item)
        {
            // Deactivates the view, stacks it, drops it from ShowingItems, then calls DisableItem.
            // SelectedLoopList unsubscribes its click handler there.
            if (item)
            {
                item.gameObject.SetActive(false);
                PoolItems.Push(item);
                if (ShowingItems.Contains(item))
                {
                    ShowingItems.Remove(item);
                }

                DisableItem(item);
            }
        }

        /// <summary>
        /// 获取一个对象
        /// </summary>
        /// <returns></returns>
        private TItem GetItemFromPools()
        {
            TItem item;
            // With an empty pool, the prefab is cloned under the content, keeping local layout
            // values (worldPositionStays false), and the item component is added to the clone.
            if (PoolItems.Count == 0)
            {
                RectTransform rect = UnityEngine.Object.Instantiate(ItemPrefabRT);
                rect.SetParent(ScrollRect.content, false);

                //这里不能使用泛型方法 AddComponent<TItem>，原因是因为IL2CPP在编译之后是直接强转类型的，无法找到一个具体的值
                item = rect.AddComponent<TItem>();
            }
            else
            {
                item = PoolItems.Pop();
            }

            // Each view handed out is activated, listed as shown and passed to EnableItem before
            // its index and position are set by the caller.
            item.gameObject.SetActive(true);
            ShowingItems.Add(item);
            EnableItem(item);

            return item;
        }
        #endregion

        #region Item相关虚函数

        /// <summary>
        /// Item失效的时候调用
        /// </summary>
        /// <param name="item"></param>
        protected virtual void DisableItem(TItem item)
        {

        }

        /// <summary>
        /// Item生效的时候调用
        /// </summary>
        /// <param name="item"></param>
        protected virtual void EnableItem(TItem item)
        {

        }
        #endregion

        #region 清理对象池
        /// <summary>
        /// Only empties the two lists.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ShowingItems.Clear();
            PoolItems.Clear();
        }

        #endregion

        public enum Direction
        {
            Horizontal,
            Vertical
        }

    }
}
