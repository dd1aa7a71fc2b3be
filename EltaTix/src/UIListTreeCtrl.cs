/*
 * Builds a scrollable tree list with multi-selection and drag-and-drop reordering on top of the
 * UTree base, with the ScrollRect content as the parent of the item views. InitItem subscribes to
 * each UIDragItem's pointer and drag events and routes them to the selection methods or the drag
 * handlers. A drag moves the selected views into a floating container and leaves transparent
 * placeholders in the list. Update scrolls when the container lingers near a viewport edge. On
 * release the views go back and ChangeItemOrder rewrites parent links and sibling order. Scrolling
 * is a short DOTween tween whose target is kept in scrollTargetValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


namespace EltaTix
{
    /// <summary>
    /// Awake reads this ScrollRect without a null check, so the attribute makes Unity add one
    /// whenever this component is added to an object.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class UIListTreeCtrl : UTree
    {

        /// <summary>
        /// 当前轮廓线
        /// </summary>
        protected RectTransform outline;

        /// <summary>
        /// Cached in Awake, where its onValueChanged is hooked so every scroll calls
        /// RefreshItemVisible. DoScrollToItem reads its viewport, its content and its scrollbar
        /// direction.
        /// </summary>
        private ScrollRect scrollRect;

        /// <summary>
        /// The scroll tween started by DoScrollToItem, or null when none is running. Both the
        /// tween's own OnComplete and CompleteScrollAnimation set it back to null.
        /// </summary>
        private Tweener scrollTweener;

        /// <summary>
        /// Copied from the ScrollRect in Awake and driven by the scroll tween. OnEnable and
        /// CompleteScrollAnimation also write scrollTargetValue into it directly, and OnEnable
        /// skips that when it is null.
        /// </summary>
        private Scrollbar verticalScrollbar;

        /// <summary>
        /// 当前被拖拽的数据列表
        /// </summary>
        protected List<UTreeData> listDragItemDatas;

        [Range(0,1)]
        public float differentLevelRatio = 0.5f;

        /// <summary>
        /// Copied into the offset of each UTreeData created by AddItem.
        /// </summary>
        public float levelOffset = 10;
        public Color outlineBackgroundColor = new Color(51 / 255f, 81 / 255f, 226 / 255f);
        public Color outlineforegroundColor = Color.white;

        /// <summary>
        /// These event properties wrap backing fields that are created with the object, so
        /// listeners can be attached right away. Every invoke site tests for null, so assigning
        /// null turns an event off instead of throwing.
        /// </summary>
        public UIListTreeCtrl.BeginDrag onBeginDrag
        {
            get
            { return m_OnBeginDrag; }
            set
            { m_OnBeginDrag = value; }
        }
        public UIListTreeCtrl.Dragging onDragging
        {
            get
            { return m_OnDragging; }
            set
            { m_OnDragging = value; }

        }

        public UIListTreeCtrl.EndDrag onEndDrag
        {
            get
            { return m_OnEndDrag; }
            set
            { m_OnEndDrag = value; }
        }

        public UIListTreeCtrl.SelectEvent onSelect
        {
            get
            { return m_OnSelect; }
            set
            { m_OnSelect = value; }

        }

        public UIListTreeCtrl.DeselectEvent onDeselect
        {
            get
            { return m_OnDeselect; }
            set
            { m_OnDeselect = value; }
        }

        public UIListTreeCtrl.SelectAllEvent onSelectAll
        {
            get
            { return m_OnSelectAll; }
            set
            { m_OnSelectAll = value; }
        }

        /// <summary>
        /// True when the number of selected ids equals the number of items and is above zero. For
        /// example, 3 items with 3 ids gives true, while an empty list gives false, so SelectAll
        /// still runs its body on an empty tree.
        /// </summary>
        public bool IsSelectAll
        {
            get
            {
                return multiselectItemIdList.Count == ItemList.Count && multiselectItemIdList.Count > 0;
            }
        }

        /// <summary>
        /// The last scroll position computed by DoScrollToItem, with -1 meaning none is pending.
        /// CompleteScrollAnimation snaps the scrollbar to it and OnEnable re-applies it. OnEnable
        /// and OnDisable reset it to -1.
        /// </summary>
        private float scrollTargetValue = -1;

        /// <summary>
        /// Set by SelectAll and cleared at the start of every SelectItem(UTreeData, bool, bool)
        /// call, so it stays true only until the next click selection.
        /// </summary>
        protected bool isCtrlA = false;
        /// <summary>
        /// Backing fields for the event properties above. Each is created here so the events exist
        /// before any listener is added.
        /// </summary>
        UIListTreeCtrl.BeginDrag m_OnBeginDrag = new UIListTreeCtrl.BeginDrag();
        UIListTreeCtrl.Dragging m_OnDragging = new UIListTreeCtrl.Dragging();
        UIListTreeCtrl.EndDrag m_OnEndDrag = new UIListTreeCtrl.EndDrag();
        UIListTreeCtrl.SelectEvent m_OnSelect = new UIListTreeCtrl.SelectEvent();
        UIListTreeCtrl.SelectAllEvent m_OnSelectAll = new UIListTreeCtrl.SelectAllEvent();
        UIListTreeCtrl.DeselectEvent m_OnDeselect = new UIListTreeCtrl.DeselectEvent();

        /// <summary>
        /// The next id to hand out. It starts at 1, and ClearItems sets it back to 1.
        /// </summary>
        private int uniqueId = 1;
        /// <summary>
        /// Each read returns the current counter and then increments it, so successive reads give
        /// 1, 2, 3 and so on. When the counter has reached int.MaxValue it is set to 1 before
        /// returning, so the increment never overflows and int.MaxValue itself is never returned.
        /// </summary>
        protected int UniqueId
        {
            get
            {
                if (uniqueId == int.MaxValue)
                {
                    uniqueId = 1;
                }
                return uniqueId++;
            }
        }


        /// <summary>
        /// 所有拖拽单项是否可选
        /// </summary>
        bool isCanDrag = true;

        /// <summary>
        /// 当前拖拽item将要替换的Item data,注意：这个属性仅用于被拖动不是组合对象的时候
        /// </summary>
        UTreeItem willReplaceItem = null;



        #region Item Dragging attribute
        /// <summary>
        /// 被拖动item
        /// </summary>
        UIDragItem dragingItem = null;

        /// <summary>
        /// item y 屏幕坐标中心
        /// Group 为 true 时 代表 拖拽项所占区域宽的一半
        /// </summary>
        protected float itemYScreenPosition = 0;
        /// <summary>
        /// item x 屏幕坐标中心
        /// 仅当拖拽组为true 表示 拖拽项的高度
        /// </summary>
        protected float itemXScreenPosition = 0;

        /// <summary>
        /// Screen-space height of the item last measured by CalcItemYScreenPosition, set at drag
        /// start and whenever the drop target changes. Update uses half of it as the width of the
        /// edge band that triggers auto-scrolling.
        /// </summary>
        protected float itemScreenHeight = 0;

        /// <summary>
        /// item 是否正在被拖动
        /// </summary>
        public bool isDragging = false;

        /// <summary>
        /// 拖动item将要替换的位置
        /// 0: 无 1：层级不同深度大于 2：层级不同深度小于 3：层级相同 
        /// 暂时没有确定 什么时候使用3 目前期望是深度相同 Prev or After
        /// </summary>
        protected DragItemStatus dragItemStatus = DragItemStatus.None;

        /// <summary>
        /// 拖动时间
        /// 用来 判断是否达到 对于层级替换 或者 上下的依次排序
        /// </summary>
        float dragingTime = 0;

        /// <summary>
        /// 拖动项目时候 拖拽项中下一个项目距离原本拖拽项原位置的偏移数量
        /// </summary>
        protected int draggingOffsetCount = 4;

        /// <summary>
        /// 当拖动组对象时候 代替拖拽项的一个流式空间布局
        /// </summary>
        private GameObject dragingFlowContainer = null;

        /// <summary>
        /// 组拖动 被拖动的item用占位符代替 这个 Rect Trans 是这个占位符
        /// </summary>
        private RectTransform rectTransDraggingItemPlaceHolder = null;

        /// <summary>
        /// 记录拖拽组对象的兄弟节点
        /// 在不同层级拖动时 拖拽组对象会放在拖拽流对象之下节点之上
        /// 所以需要记录子节点的顺序
        /// </summary>
        private Dictionary<UIDragItem, int> dicDraggingItemRecord = new Dictionary<UIDragItem, int>();

        /// <summary>
        /// 可见的Item列表 在拖拽的时候获取
        /// </summary>
        private List<UIDragItem> pageItemList = new List<UIDragItem>();
        #endregion

        /// <summary>
        /// Position of the drop target, counted in DoDragging's candidate list, for which a
        /// placeholder was last created. DoDragging makes a new placeholder only when this changes,
        /// so moving within the same gap does not create one per event. It starts at -1, so the
        /// first real target always differs.
        /// </summary>
        private int willplaceItemLastIndex = -1;

        /// <summary>
        /// Base initialisation runs first. The ScrollRect is then cached, its value-change event
        /// hooked, and the scrollbar reference taken from it; that reference stays null when the
        /// ScrollRect has no vertical scrollbar.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            scrollRect = GetComponent<ScrollRect>();
            scrollRect.onValueChanged.AddListener(OnScrollRectValueChange);
            verticalScrollbar = scrollRect.verticalScrollbar;
        }

        /// <summary>
        /// Finishes a running scroll tween before base teardown, so the tween stops writing to the
        /// scrollbar once this object goes away.
        /// </summary>
        protected override void OnDestroy()
        {
            CompleteScrollAnimation();


            base.OnDestroy();
        }

        /// <summary>
        /// When a scroll target is stored, it is written to the scrollbar now and again two frames
        /// later by ResetScrollBar. The coroutine receives the value as an argument, so clearing
        /// the field right afterwards does not affect it.
        /// </summary>
        protected virtual void OnEnable()
        {
            base.OnEnable();
            if (verticalScrollbar != null)
            {
                if (scrollTargetValue != -1)
                {
                    StartCoroutine(ResetScrollBar(scrollTargetValue));
                    verticalScrollbar.value = scrollTargetValue;
                }
            }
            scrollTargetValue = -1;
        }

        /// <summary>
        /// Waits two frames and then writes the given value to the scrollbar, repeating the write
        /// OnEnable makes immediately.
        /// </summary>
        IEnumerator ResetScrollBar(float scrollTargetValue)
        {
            yield return null;
            yield return null;
            verticalScrollbar.value = scrollTargetValue;
        }

        /// <summary>
        /// Completing the tween first snaps the scrollbar to the pending target while it is still
        /// stored. Only then is the target cleared.
        /// </summary>
        protected virtual void OnDisable()
        {
            base.OnDisable();
            CompleteScrollAnimation();
            scrollTargetValue = -1;
        }

        /// <summary>
        /// 添加Item
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public UTreeItem AddItem(UTreeItem parent, object data = null)
        {
            CompleteScrollAnimation();

            UTreeData tree = new UTreeData();
            tree.offset = levelOffset;
            tree.id = UniqueId.ToString();
            if (parent == null)
            {
                tree.parentID = "0";
            }
            else
            {
                tree.parentID = parent.treeData.id;
            }
            tree.Expand = true;
            tree.data = data;
            AddItemData(tree);
            ChangeData();
            return tree.treeItem;
        }

        /// <summary>
        /// Adds an empty root-level entry.
        /// </summary>
        public UTreeItem AddItem()
        {
            return AddItem(null, null);
        }


        /// <summary>
        /// 获取第index个TreeData，注意只获取root下的，
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public UTreeData GetTreeData(int index)
        {
            if (index >= 0 && index < TreeRootList.Count)
            {
                return TreeRootList[index];
            }
            return null;
        }

        /// <summary>
        /// 通过数据获取TreeData,只找Root下的
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public UTreeData GetTreeData(object data)
        {
            UTreeData uTreeData = null;
            if (data != null)
            {
                for (int i = 0; i < TreeRootList.Count; i++)
                {
                    if (TreeRootList[i].data == data)
                    {
                        uTreeData = TreeRootList[i];
                        break;
                    }
                }
            }
            return uTreeData;
        }

        /// <summary>
        /// Numbers entries depth-first from 0 across all roots and returns those whose number falls
        /// between the two indices, inclusive; reversed indices are swapped first. With roots A
        /// (children a1, a2) and B, the numbers are A 0, a1 1, a2 2, B 3, so (3, 1) becomes 1..3
        /// and returns a1, a2, B. The root loop stops once the shared counter has passed endIndex.
        /// </summary>
        public List<UTreeData> GetRangeTreeItem(int startIndex, int endIndex)
        {
            if (startIndex > endIndex)
            {
                int change = startIndex;
                startIndex = endIndex;
                endIndex = change;
            }
            int index = 0;
            List<UTreeData> treeDataList = new List<UTreeData>();
            for (int i = 0; i < TreeRootList.Count; i++)
            {
                GetRangeTreeData(startIndex, endIndex, ref index, TreeRootList[i], treeDataList);
                if (index > endIndex)
                {
                    break;
                }
            }
            return treeDataList;
        }

        /// <summary>
        /// 根据下标获取范围内的数据
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="currentIndex"></param>
        /// <param name="noodTreeData"></param>
        /// <param name="treeDataList"></param>
        private void GetRangeTreeData(int startIndex, int endIndex, ref int currentIndex, UTreeData noodTreeData, List<UTreeData> treeDataList)
        {
            if (noodTreeData != null)
            {
                // An entry inside the range is collected, and its children are then visited and
                // counted in depth-first order. Children of a collapsed entry are counted but not
                // collected.
                if (startIndex <= currentIndex && currentIndex <= endIndex)
                {
                    currentIndex++;
                    treeDataList.Add(noodTreeData);
                    List<UTreeData> childDataList = noodTreeData.Expand ? treeDataList : new List<UTreeData>();
                    for (int i = 0; i < noodTreeData.childTreeDatas.Count; i++)
                    {
                        GetRangeTreeData(startIndex, endIndex, ref currentIndex, noodTreeData.childTreeDatas[i], childDataList);
                        if (currentIndex > endIndex)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // An entry before the range is still counted, and its children are searched
                    // with the caller's list. They can therefore be collected even though this
                    // entry is not, whatever its Expand flag says.
                    currentIndex++;
                    for (int i = 0; i < noodTreeData.childTreeDatas.Count; i++)
                    {
                        GetRangeTreeData(startIndex, endIndex, ref currentIndex, noodTreeData.childTreeDatas[i], treeDataList);
                        if (currentIndex > endIndex)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除单个对象
        /// </summary>
        /// <param name="uItem"></param>
        public void RemoveItem(UIDragItem uItem)
        {
            if (uItem != null)
            {
                RemoveItem(uItem.treeData);
            }
        }

        /// <summary>
        /// Null is ignored. The entry is first detached from its parent's child list, and then
        /// RemoveItemObj removes it.
        /// </summary>
        public void RemoveItem(UTreeData uTreeData)
        {
            if (uTreeData != null)
            {
                RemoveFromParentChilds(uTreeData);
                RemoveItemObj(uTreeData);
            }
        }

        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="itemId"></param>
        public void RemoveItem(string itemId)
        {
            // Looks the entry up by id. When the lookup yields null, the data overload ignores it
            // and nothing happens.
            RemoveItem(GetItemData(itemId));
        }


        /// <summary>
        /// Restarting the counter makes ids begin again from "1" after a clear.
        /// </summary>
        public override void ClearItems()
        {
            base.ClearItems();
            uniqueId = 1;
        }

        /// <summary>
        /// 按展开状态切换item
        /// </summary>
        /// <param name="uTreeData"></param>
        public virtual void ExpandTreeItem(UTreeData uTreeData)
        {
            // Only a collapsed entry is toggled here, so calling it on an expanded entry does
            // nothing.
            if (uTreeData != null && !uTreeData.Expand)
            {
                ToggleExpandTreeItem(uTreeData.id);
            }
        }

        /// <summary>
        /// Resolves the id and defers to the data overload, which ignores null and already expanded
        /// entries.
        /// </summary>
        public virtual void ExpandTreeItem(string itemId)
        {
            UTreeData uTreeData = GetItemData(itemId);
            ExpandTreeItem(uTreeData);
        }

        /// <summary>
        /// 按收起状态切换item
        /// </summary>
        /// <param name="uTreeData"></param>
        public virtual void ShrinkTreeItem(UTreeData uTreeData)
        {
            // Only an expanded entry is toggled here. A collapsed entry is left as it is.
            if (uTreeData != null && uTreeData.Expand)
            {
                ToggleExpandTreeItem(uTreeData.id);
            }
        }

        /// <summary>
        /// Resolves the id and defers to the data overload, which ignores null and already
        /// collapsed entries.
        /// </summary>
        public virtual void ShrinkTreeItem(string itemId)
        {
            UTreeData uTreeData = GetItemData(itemId);
            ShrinkTreeItem(uTreeData);
        }

        /// <summary>
        /// A null transform does nothing. Any running tween is completed before a new one starts,
        /// so the new tween begins from the scrollbar's settled value.
        /// </summary>
        public virtual void ScrollToItem(RectTransform rectTrans)
        {
            if (rectTrans != null)
            {
                CompleteScrollAnimation();
                DoScrollToItem(rectTrans);
            }
        }

        /// <summary>
        /// 核心滚动方法
        /// </summary>
        private void DoScrollToItem(RectTransform rectTrans)
        {
            if (scrollRect != null && scrollRect.viewport != null && scrollRect.content != null && rectTrans != null)
            {
                // Sibling position minus one, so the content's first child is not counted as an
                // entry. Index 0 is the first entry and ItemList.Count - 1 the last.
                int index = rectTrans.GetSiblingIndex() - 1;
                if (ItemList.Count > 0)
                {
                    if (scrollRect.vertical && scrollRect.verticalScrollbar != null)
                    {
                        //判断是否在viewport的坐标内已经存在 也存在就不滚动
                        if (!IsItemInContent(rectTrans))
                        {
                            bool bNeedScroll = false;
                            //滚动到第一个
                            if (index == 0)
                            {
                                bNeedScroll = true;
                                // For BottomToTop a value of 1 is the top end; TopToBottom
                                // reverses that.
                                if (scrollRect.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop)
                                {

                                    scrollTargetValue = 1;
                                }
                                else if (scrollRect.verticalScrollbar.direction == Scrollbar.Direction.TopToBottom)
                                {
                                    scrollTargetValue = 0;
                                }
                            }//滚动到最后一个
                            else if (index == ItemList.Count - 1)
                            {
                                bNeedScroll = true;
                                if (scrollRect.verticalScrollbar.direction == Scrollbar.Direction.BottomToTop)
                                {
                                    scrollTargetValue = 0;
                                }
                                else if (scrollRect.verticalScrollbar.direction == Scrollbar.Direction.TopToBottom)
                                {
                                    scrollTargetValue = 1;
                                }
                            }
                            else//在中间时
                            {
                                //获取 VerticalLayoutGroup 布局组件
                                VerticalLayoutGroup vGroup = scrollRect.content.GetComponent<VerticalLayoutGroup>();
                                // Without a VerticalLayoutGroup, the spacing and padding fields
                                // keep the values set by an earlier call.
                                if (vGroup != null)
                                {
                                    //获取间距和头部距离
                                    spacing = vGroup.spacing;
                                    padding = vGroup.padding;
                                }
                                //获取预制体容器的高度
                                float childHeigh = 0;
                                // Uses the LayoutElement's preferred height when there is one,
                                // otherwise the current rect height.
                                LayoutElement layoutElement = rectTrans.GetComponent<LayoutElement>();
                                if (layoutElement == null)
                                {
                                    childHeigh = rectTrans.rect.height;
                                }
                                else
                                {
                                    childHeigh = layoutElement.preferredHeight;
                                }
                                //这里加上间隔就等于每个Item的长度加上对应的间隔
                                float realItemConstantWidth = childHeigh + spacing;
                                //获取当前显示对象的宽度
                                float contentWidth = scrollRect.content.rect.height;
                                float viewportWidth = scrollRect.viewport.rect.height;

                                // Equal content and viewport heights mean there is nothing to
                                // scroll. The check also keeps the divisions below from dividing
                                // by zero.
                                if (contentWidth != viewportWidth)
                                {
                                    //获取当前滚动元素的中心位置
                                    float currentItemCenterPos = index * realItemConstantWidth;

                                    //获取左侧到他中点的距离
                                    float currentItemLeft = currentItemCenterPos + childHeigh;

                                    if (padding != null)
                                    {
                                        currentItemLeft += padding.top;
                                    }

                                    float offset = 0;
                                    // The item lies above the visible area, so the view scrolls up
                                    // by the gap. Continuing the example with content height 1000,
                                    // viewport 200 and content y 300, the offset is 50 and the
                                    // target is 1 - 250 / 800 = 0.6875, capped at 1.
                                    if (currentItemCenterPos < scrollRect.content.transform.localPosition.y)
                                    {
                                        bNeedScroll = true;
                                        offset = scrollRect.content.transform.localPosition.y - currentItemCenterPos;
                                        scrollTargetValue = 1 - (scrollRect.content.transform.localPosition.y - offset) / (contentWidth - viewportWidth);
                                        if (scrollTargetValue > 1)
                                        {
                                            scrollTargetValue = 1;
                                        }
                                    }
                                    else if (currentItemLeft > scrollRect.content.transform.localPosition.y + viewportWidth)
                                    {
                                        // The item lies below the visible area. With content y 0,
                                        // the bottom of 290 exceeds 200 by 90, so the target is 1
                                        // - 90 / 800 = 0.8875, floored at 0.
                                        bNeedScroll = true;
                                        offset = currentItemLeft - (scrollRect.content.transform.localPosition.y + viewportWidth);

                                        scrollTargetValue = 1 - (scrollRect.content.transform.localPosition.y + offset) / (contentWidth - viewportWidth);
                                        if (scrollTargetValue < 0)
                                        {
                                            scrollTargetValue = 0;
                                        }
                                    }
                                }
                            }
                            if (bNeedScroll)
                            {
                                Debug.Log(string.Format("Do Scrollbar scoll to {0}", scrollTargetValue));
                                float duration = 0.05f;
                                // A 0.05 s InOutQuart tween moves the scrollbar from its current
                                // value to the target. SetUpdate(true) makes it ignore
                                // Time.timeScale, and its completion callback clears
                                // scrollTweener.
                                scrollTweener = DOTween.To(
                                     () => verticalScrollbar.value,
                                     x => verticalScrollbar.value = x,
                                     scrollTargetValue,
                                     duration)
                                     .SetEase(Ease.InOutQuart)
                                     .SetUpdate(true)
                                     .OnComplete(() =>
                                     {
                                         scrollTweener = null;
                                     });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 完成滚动动画
        /// </summary>
        private void CompleteScrollAnimation()
        {
            if (scrollTweener != null && scrollTweener.IsPlaying())
            {
                scrollTweener.Pause();
                scrollTweener.Kill(true);
                scrollTweener = null;

                //重置体验
                if (verticalScrollbar != null)
                {
                    verticalScrollbar.value = scrollTargetValue;
                }
            }
        }

        /// <summary>
        ///  根据数据选中item
        /// </summary>
        /// <param name="data"></param>
        public void SelectItem(object data)
        {
            if (data != null)
            {
                UTreeData uTreeData = GetTreeData(data);
                if (uTreeData != null)
                {
                    SelectItem(uTreeData);
                }
            }
        }

        /// <summary>
        /// 选中item
        /// </summary>
        /// <param name="index"></param>
        public void SelectItem(int index)
        {
            UTreeData uTreeData = GetTreeData(index);
            if (uTreeData != null)
            {
                SelectItem(uTreeData);
            }
        }

        //重载防止默认选中状态消失
        public void SelectItem(UTreeData treedata)
        {
            //获取选中的离散对象
            List<UTreeData> selectItem = GetSelectItemData();
            if (!selectItem.Contains(treedata))
            {
                SelectItem(treedata, false, false);
            }
            else
            {
                UIDragItem uiDragItem = GetTreeItem(treedata.id) as UIDragItem;
                uiDragItem.Select();
            }
        }


        /// <summary>
        /// 选中item
        /// </summary>
        /// <param name="uTreeItem"></param>
        public void SelectItem(UTreeItem uTreeItem, bool ctrl, bool shift)
        {
            if (uTreeItem != null)
            {
                SelectItem(uTreeItem.treeData, ctrl, shift);
            }
        }

        /// <summary>
        /// Multi-selection applies only when EnableMultiselect is on and Ctrl or Shift is held, and
        /// Ctrl wins when both are. The entry selected before the click (SelectTreeItemId) is the
        /// reference for toggling and the anchor for ranges. Every branch ends by scrolling the
        /// clicked item into view. Nothing happens when the entry has no UIDragItem.
        /// </summary>
        public virtual void SelectItem(UTreeData uTreeData, bool ctrl, bool shift)
        {
            isCtrlA = false;
            if (uTreeData != null)
            {

                bool isUseMultiSelect = EnableMultiselect && (ctrl || shift);
                //获取当前Id和当前选中的id
                string preId = SelectTreeItemId;
                UTreeData preData = GetItemData(preId);
                // True when the click lands on the entry that was already the primary selection.
                bool isIdentical = preData == uTreeData;

                UIDragItem uiDragItem = GetTreeItem(uTreeData.id) as UIDragItem;
                if (uiDragItem != null)
                {
                    //判断是否是多选或者范围选
                    if (isUseMultiSelect)
                    {
                        //判断是否是离散选中
                        if (ctrl)
                        {
                            //当前选中id 和 选中对象相同
                            if (isIdentical)
                            {
                                // A Ctrl-click on the primary selection toggles it off.
                                uiDragItem.Deselect();
                                RemoveSelectId(preId);
                            }
                            else
                            {
                                //判断是否已经选中当前对象
                                if (multiselectItemIdList.Contains(uTreeData.id))
                                {
                                    // A Ctrl-click on another selected entry removes it and then
                                    // repaints the first remaining selected item, if there is one.
                                    RemoveSelectId(uTreeData.id);
                                    uiDragItem.Deselect();
                                    List<UTreeItem> listRemainSelectItems = GetSelectItem();
                                    if (listRemainSelectItems.Count > 0)
                                    {
                                        listRemainSelectItems[0].Select();
                                    }

                                }
                                else
                                {
                                    // A Ctrl-click on an unselected entry adds it and reports it
                                    // through onSelect.
                                    AddSelectId(uTreeData.id);
                                    uiDragItem.Select();
                                    if (onSelect != null)
                                    {
                                        onSelect.Invoke(uiDragItem);
                                    }
                                }
                            }
                        }
                        //判断是否是范围选
                        else if (shift)
                        {
                            //提前清空离散选中
                            DeselectMultiSelectItem();
                            // Both indices are depth-first positions in the tree. preId was
                            // captured before the selection was cleared, so the anchor survives
                            // the clear.
                            int curIndex = GetTreeDataIndex(preId);
                            int targetIndex = GetTreeDataIndex(uTreeData.id);

                            List<UTreeData> listTreeData = GetRangeTreeItem(curIndex, targetIndex);

                            // Ids are added starting from the anchor end. For anchor 2 and target
                            // 5 the order is 2, 3, 4, 5; for anchor 5 and target 2 the reverse
                            // loop adds 5, 4, 3, 2. onSelect receives the item handled last, which
                            // is the clicked end.
                            if (curIndex < targetIndex)
                            {
                                UIDragItem select = null;
                                //为选中的都选中 将选中的索引往容器列表中添加
                                for (int i = 0; i < listTreeData.Count; i++)
                                {
                                    select = listTreeData[i].treeItem as UIDragItem;
                                    select.Select();
                                    AddSelectId(select.treeData.id);
                                }
                                if (onSelect != null)
                                {
                                    onSelect.Invoke(select);
                                }
                            }
                            else
                            {
                                UIDragItem select = null;

                                for (int i = listTreeData.Count - 1; i >= 0; i--)
                                {
                                    select = listTreeData[i].treeItem as UIDragItem;
                                    select.Select();
                                    AddSelectId(select.treeData.id);
                                }
                                if (onSelect != null)
                                {
                                    onSelect.Invoke(select);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A plain click clears every selection and makes the clicked entry the
                        // only id. The previous entry is unhighlighted when it differs.
                        DeselectMultiSelectItem();
                        AddSelectId(uTreeData.id);
                        if (uiDragItem != null)
                        {
                            if (isIdentical)
                            {
                                uiDragItem.Select();
                            }
                            else
                            {
                                DeselectItem(preData);
                                uiDragItem.Select();
                            }
                            if (onSelect != null)
                            {
                                onSelect.Invoke(uiDragItem);
                            }
                        }
                        if (!isIdentical)
                        {
                            if (uiDragItem != null)
                            {
                                // Moves the EventSystem focus to the clicked item's Button, but
                                // only when the focus is not already on this item. The selected
                                // object is cleared before Select is called.
                                if (EventSystem.current.currentSelectedGameObject != uiDragItem.gameObject)
                                {
                                    Button itemButton = uiDragItem.GetComponent<Button>();
                                    if (itemButton != null)
                                    {
                                        EventSystem.current.SetSelectedGameObject(null);
                                        itemButton.Select();
                                    }
                                }
                            }
                        }

                    }
                    // Runs after every branch above, including the ones that deselect.
                    ScrollToItem(uiDragItem.transform as RectTransform);
                }
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        public virtual void SelectAll()
        {
            if (!IsSelectAll)
            {
                isCtrlA = true;
                UTreeItem cachItem = GetFirstSelectItem();

                //提前清空离散选中
                DeselectMultiSelectItem();
                // 0 to ItemList.Count - 1 spans every depth-first position. Children of collapsed
                // entries are counted but left out by GetRangeTreeItem.
                List<UTreeData> tempListData = GetRangeTreeItem(0, ItemList.Count - 1);
                for (int i = 0; i < tempListData.Count; i++)
                {
                    UIDragItem select = tempListData[i].treeItem as UIDragItem;
                    // The primary item is skipped here so its id is not added twice.
                    if (select != cachItem)
                    {
                        AddSelectId(select.treeData.id);
                        select.Select();
                    }
                }
                if (cachItem != null)
                {
                    multiselectItemIdList.Insert(0, cachItem.treeData.id);
                    cachItem.Select();
                }
                if (tempListData.Count > 0)
                {
                    if (m_OnSelectAll != null)
                    {
                        m_OnSelectAll.Invoke();
                    }
                    ScrollToItem(tempListData[tempListData.Count - 1].treeItem.transform as RectTransform);
                }
            }
        }


        /// <summary>
        /// 获取首个被选中的Item
        /// </summary>
        /// <returns></returns>
        public UTreeItem GetFirstSelectItem()
        {
            return GetItem(SelectTreeItemId);
        }

        /// <summary>
        /// 最后一个被选中的Item
        /// </summary>
        /// <returns></returns>
        public UTreeItem GetLastSelectItem()
        {
            if (multiselectItemIdList.Count > 0)
            {
                return GetItem(multiselectItemIdList[multiselectItemIdList.Count - 1]);
            }
            return null;
        }

        /// <summary>
        /// 取消选中
        /// </summary>
        /// <param name="uTreeData"></param>
        public virtual void DeselectItem(UTreeData uTreeData)
        {
            if (uTreeData != null)
            {
                UIDragItem uiDragItem = GetTreeItem(uTreeData.id) as UIDragItem;

                if (uiDragItem != null)
                {
                    uiDragItem.Deselect();
                }

                if (uTreeData.id == SelectTreeItemId)
                {
                    RemoveSelectId(uTreeData.id);
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        /// <summary>
        /// 根据索引取消选中
        /// </summary>
        /// <param name="index"></param>
        public virtual void DeselectItem(int index)
        {
            DeselectItem(GetTreeData(index));
        }

        /// <summary>
        /// Every selected item is unhighlighted first, and the id list is cleared only after the
        /// loop, so the loop's indices stay valid while it runs.
        /// </summary>
        public override void DeselectMultiSelectItem()
        {
            for (int i = 0; i < multiselectItemIdList.Count; i++)
            {
                UIDragItem uiDragItem = GetTreeItem(multiselectItemIdList[i]) as UIDragItem;
                if (uiDragItem != null)
                {
                    uiDragItem.Deselect();
                }
            }
            ClearSelectId();
        }

        /// <summary>
        /// 改变自己的父亲
        /// </summary>
        /// <param name="changeTreeNode">谁 要改变父亲 改变父亲的对象</param>
        /// <param name="newParentTreeNode">新父亲</param>
        public virtual void ChangeParent(UTreeData changeTreeNode, UTreeData newParentTreeNode)
        {
            RemoveFromParentChilds(changeTreeNode);
            changeTreeNode.parentID = newParentTreeNode.id;
            newParentTreeNode.Expand = true;
            AddChildToParentChilds(newParentTreeNode, changeTreeNode);
            ChangeData();
        }

        //由于改变节点 具体由外部显示和使用的时候判断逻辑
        //这里仅提供改变逻辑
        public virtual void ChangeParent(UTreeData changeTreeNode, string parentId)
        {
            UTreeData tempNode = GetItemData(parentId);
            ChangeParent(changeTreeNode, tempNode);
        }

        /// <summary>
        /// 移动到此节点所在层级的末尾
        /// </summary>
        /// <param name="uTreeData"></param>
        public void MoveToListEnd(UTreeData uTreeData)
        {
            //这个节点在这里找不到 因为如果是改变节点层级的逻辑的话 这个节点应该不在该层级中
            //所以如果改变逻辑 可以先把节点ChangeItemToChild 之后再调用此方法

            if (uTreeData.parentID == "0")
            {
                if (TreeRootList.Contains(uTreeData))
                {
                    TreeRootList.Remove(uTreeData);
                }
                TreeRootList.Add(uTreeData);
            }
            else
            {
                UTreeData parent = GetItemData(uTreeData.parentID);
                if (parent != null && parent.childTreeDatas.Contains(uTreeData))
                {
                    parent.childTreeDatas.Remove(uTreeData);
                    parent.childTreeDatas.Add(uTreeData);
                }
            }
            ChangeData();
        }

        /// <summary>
        /// 向前移动到某个节点
        /// </summary>
        public void MoveToNodePrev(UTreeData uTreeData, UTreeData afterTreeData)
        {
            //找到被移动对象所在的层级的容器对象的列表
            List<UTreeData> tempList = null;
            //必须配置parent 才可以字符移动
            if (uTreeData.parentID == afterTreeData.parentID)
            {
                if (uTreeData.parentID == "0")
                {
                    tempList = TreeRootList;
                }
                else
                {
                    UTreeData parent = GetItemData(uTreeData.parentID);
                    if (parent != null)
                    {
                        tempList = parent.childTreeDatas;
                    }
                }
            }

            if (tempList != null)
            {
                if (tempList.Contains(uTreeData))
                    tempList.Remove(uTreeData);
                tempList.Insert(tempList.IndexOf(afterTreeData), uTreeData);
            }
            ChangeData();
        }

        /// <summary>
        /// 向后移动到某个节点
        /// </summary>
        /// <param name="uTreeData"></param>
        /// <param name="prevTreeData"></param>
        public void MoveToNodeAfter(UTreeData uTreeData, UTreeData prevTreeData)
        {
            //找到被移动对象所在的层级的容器对象的列表
            List<UTreeData> tempList = null;
            //必须配置parent 才可以字符移动
            if (uTreeData.parentID == prevTreeData.parentID)
            {
                if (uTreeData.parentID == "0")
                {
                    tempList = TreeRootList;
                }
                else
                {
                    UTreeData parent = GetItemData(uTreeData.parentID);
                    if (parent != null)
                    {
                        tempList = parent.childTreeDatas;
                    }
                }
            }

            if (tempList != null)
            {
                if (tempList.Contains(uTreeData))
                    tempList.Remove(uTreeData);
                int prevIndex = tempList.IndexOf(prevTreeData);
                tempList.Insert(prevIndex + 1, uTreeData);
            }
            ChangeData();
        }

        /// <summary>
        /// 按情况向前向后移动
        /// </summary>
        /// <param name="uTreeData"></param>
        /// <param name="targetIndex"></param>
        public void MoveToNode(UTreeData uTreeData, int targetIndex)
        {
            List<UTreeData> tempList = null;
            if (uTreeData.parentID == "0")
            {
                tempList = TreeRootList;
            }
            else
            {
                UTreeData parent = GetItemData(uTreeData.parentID);
                if (parent != null)
                {
                    tempList = parent.childTreeDatas;
                }
            }

            if (tempList != null)
            {
                if (tempList.Contains(uTreeData))
                {
                    tempList.Remove(uTreeData);
                }
                tempList.Insert(targetIndex, uTreeData);
            }
            ChangeData();
        }


        /// <summary>
        /// 用来检查Item Data parent对应的item data
        /// 中所有的父级是否有自己
        /// </summary>
        /// <param name="uTreeData"></param>
        /// <param name="checkTreeData"></param>
        /// <returns></returns>
        public bool IsParent(UTreeData uTreeData, UTreeData checkTreeData)
        {
            if (uTreeData.parentID != "0")
            {
                if (uTreeData.parentID == checkTreeData.id)
                {
                    return true;
                }
                else
                {
                    return IsParent(GetItemData(uTreeData.parentID), checkTreeData);
                }
            }
            return false;
        }


        /// <summary>
        /// 初始化Tree
        /// </summary>
        protected override void InitTree()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            //绑定content
            if (scrollRect != null)
            {
                if (scrollRect.content != null)
                {
                    itemParent = scrollRect.content;
                }
            }
            ChangeData();
        }

        /// <summary>
        /// 初始化Item显示
        /// </summary>
        /// <param name="uTreeItem"></param>
        protected override void InitItem(UTreeItem uTreeItem)
        {
            base.InitItem(uTreeItem);
            UIDragItem uIDragItem = uTreeItem as UIDragItem;
            if (uIDragItem != null)
            {
                uIDragItem.onBeginDrag.RemoveListener(OnItemBeginDragHandler);
                uIDragItem.onBeginDrag.AddListener(OnItemBeginDragHandler);

                uIDragItem.onDraging.RemoveListener(OnItemDraggingHandler);
                uIDragItem.onDraging.AddListener(OnItemDraggingHandler);

                uIDragItem.onEndDrag.RemoveListener(OnItemEndDragHandler);
                uIDragItem.onEndDrag.AddListener(OnItemEndDragHandler);


                uIDragItem.onPointerEnter.RemoveListener(OnPointerEnterHandler);
                uIDragItem.onPointerEnter.AddListener(OnPointerEnterHandler);


                uIDragItem.onPointDown.RemoveListener(OnPointDown);
                uIDragItem.onPointDown.AddListener(OnPointDown);

                uIDragItem.onPointUp.RemoveListener(OnPointUp);
                uIDragItem.onPointUp.AddListener(OnPointUp);

                uIDragItem.onDeselect.RemoveListener(OnDeselect);
                uIDragItem.onDeselect.AddListener(OnDeselect);


                if (uIDragItem.treeData.id == SelectTreeItemId)
                {
                    Button btn = uIDragItem.GetComponent<Button>();
                    if (btn != null)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                        btn.Select();
                    }
                }
            }
        }

        /// <summary>
        /// A press selects, unless it lands without modifiers on an entry that is already part of a
        /// selection of two or more. That case keeps the group intact, so OnItemBeginDragHandler
        /// can drag all of its members together.
        /// </summary>
        protected virtual void OnPointDown(UTreeItem uTreeItem, bool ctrl, bool shift)
        {
            if ((multiselectItemIdList.Count <= 1 || ctrl || shift || !multiselectItemIdList.Contains(uTreeItem.treeData.id)))
            {
                SelectItem(uTreeItem, ctrl, shift);
            }
        }

        /// <summary>
        /// Completes the case OnPointDown deferred. Releasing the left button on a multi-selected
        /// item without modifiers and without a drag narrows the selection to that item. Example:
        /// with three items selected, pressing one and releasing without moving leaves only that
        /// one selected.
        /// </summary>
        protected virtual void OnPointUp(UTreeItem uTreeItem, bool ctrl, bool shift)
        {
            if (!isDragging && multiselectItemIdList.Count > 1 && !ctrl && !shift && Input.GetMouseButtonUp(0))
            {
                SelectItem(uTreeItem, ctrl, shift);
            }
        }

        /// <summary>
        /// 监视滚动变化的回调
        /// </summary>
        /// <param name="delta"></param>
        private void OnScrollRectValueChange(Vector2 delta)
        {
            RefreshItemVisible();
        }

        /// <summary>
        /// Item 拖动 开始处理
        /// 传递数据的拖动 可以是包含层级的一个组 也可以是单个对象
        /// </summary>
        /// <param name="dragItem"></param>
        /// <param name="eventData"></param>
        protected virtual void OnItemBeginDragHandler(UIDragItem dragItem, PointerEventData eventData)
        {
            if (isCanDrag)
            {
                List<UTreeItem> listSelectItems = GetSelectItem();
                if (listSelectItems != null && listSelectItems.Count > 0)
                {
                    if (listSelectItems.Contains(dragItem))
                    {
                        isDragging = true;
                        dragingTime = 0;
                        //每次拖拽的时候 将当前拖拽的对象默认是当前正在拖拽对象
                        //防止之后拖拽不调用进入判断
                        willReplaceItem = dragItem;
                        dragingItem = dragItem;
                        // Snapshot of the selected data, later handed to ChangeItemOrder and to
                        // every drag event.
                        listDragItemDatas = GetSelectItemData();
                        dragItemStatus = DragItemStatus.None;
                        //计算拖动item的 屏幕高度 以及最上下界
                        CalcItemYScreenPosition(dragItem.transform as RectTransform);

                        //这里先调用修改选中状态
                        DoEndDrag();

                        //获取拖拽的多个item
                        List<UIDragItem> listDragItems = new List<UIDragItem>();
                        for (int i = 0; i < listSelectItems.Count; i++)
                        {
                            UIDragItem uIDragItem = listSelectItems[i] as UIDragItem;
                            uIDragItem.IsDraging = true;
                            listDragItems.Add(uIDragItem);
                        }

                        //获取所有当前状态下显示的拖拽对象
                        int count = itemParent.childCount;
                        for (int i = 0; i < count; i++)
                        {
                            RectTransform temp = itemParent.GetChild(i) as RectTransform;
                            if (temp.gameObject.activeSelf)
                            {
                                UIDragItem item = temp.GetComponent<UIDragItem>();
                                if (item != null)
                                {
                                    pageItemList.Add(item);
                                }
                            }
                        }

                        //处理拖拽显示上的菜单
                        DoStartDrag(dragingItem, listDragItems);

                        if (m_OnBeginDrag != null)
                        {
                            m_OnBeginDrag.Invoke(listDragItemDatas);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 开始拖拽
        /// 组对象需要处理占位符以及隔离容器的逻辑  单对象不需要处理这些逻辑
        /// </summary>
        /// <param name="dragingItem"></param>
        /// <param name="listSelectItems"></param>
        private void DoStartDrag(UIDragItem dragingItem, List<UIDragItem> listSelectItems)
        {
            //检查拖拽状态
            if (isDragging && dragingItem != null && listSelectItems != null && listSelectItems.Count > 0)
            {
                RectTransform dragTrans = dragingItem.transform as RectTransform;

                //记录兄弟节点
                for (int i = 0; i < listSelectItems.Count; i++)
                {
                    // dicDraggingItemRecord maps each dragged item to this position, which
                    // DoEndDrag uses to put the item back.
                    int siblingIndex = listSelectItems[i].transform.GetSiblingIndex();
                    UIDragItem uiDragItem = listSelectItems[i];
                    //储存节点
                    dicDraggingItemRecord[uiDragItem] = siblingIndex;
                }


                //创建占位符
                Dictionary<RectTransform, int> dicPlaceHolderRecord = new Dictionary<RectTransform, int>();

                //占位符的Sibling Index 是被记录的Sibling Index+1 后面会统一修改他们的Sibling Index
                //添加对象不需要修改它的 parent 为连续的其他对象对应的parent时候 siblingIndex发生变化
                //如果有对象先被修改发生siblingindex的变化 后面相邻的对象存储的siblingindex会发生改变
                foreach (UIDragItem uiItem in dicDraggingItemRecord.Keys)
                {
                    RectTransform rect = uiItem.transform as RectTransform;
                    GameObject tempObj = new GameObject();
                    RectTransform tempTransform = tempObj.AddComponent<RectTransform>();
                    tempTransform.sizeDelta = rect.sizeDelta;
                    //添加占位符标记组件
                    tempObj.AddComponent<UTreeItemPlaceHolder>();
                    Image temp = tempObj.AddComponent<Image>();
                    temp.color = new Color(0, 0, 0, 0);
                    //保存正在拖拽选中的item
                    if (rect == dragTrans)
                    {
                        rectTransDraggingItemPlaceHolder = tempTransform;
                        tempObj.name = "DraggingItemPlaceHolder";
                    }
                    else
                    {
                        tempObj.name = "PlaceHolder";
                    }

                    //先记录当前占位符的SiblingIndex后续会修改的占位符对象的SiblingIndex
                    dicPlaceHolderRecord[tempTransform] = uiItem.transform.GetSiblingIndex();
                }

                //创建流式容器
                dragingFlowContainer = new GameObject();
                dragingFlowContainer.AddComponent<RectTransform>();
                dragingFlowContainer.name = "DragItemFlowContainer";
                // The container sits under the content's parent, outside the layout, and as the
                // last sibling so it draws over the list. It copies the pressed item's pivot,
                // size, anchors and position.
                dragingFlowContainer.transform.SetParent(itemParent.parent, false);
                dragingFlowContainer.transform.SetAsLastSibling();
                //设置流容器 的一些属性值
                (dragingFlowContainer.transform as RectTransform).pivot = dragTrans.pivot;
                (dragingFlowContainer.transform as RectTransform).sizeDelta = dragTrans.sizeDelta;
                (dragingFlowContainer.transform as RectTransform).anchorMin = dragTrans.anchorMin;
                (dragingFlowContainer.transform as RectTransform).anchorMax = dragTrans.anchorMax;
                (dragingFlowContainer.transform as RectTransform).anchoredPosition = dragTrans.anchoredPosition;
                dragingFlowContainer.transform.position = dragTrans.position;


                //修改占位符的信息
                int offsetIndex = 0;
                // Each inserted placeholder shifts the later positions by one, so offsetIndex adds
                // the number already inserted. Example with items at 3 and 5, taken in that order:
                // the first placeholder goes to 3, pushing the items to 4 and 6, and the second
                // goes to 5 + 1 = 6, just before the second item. Once the items leave, the
                // placeholders sit at the items' original positions.
                foreach (RectTransform uiItem in dicPlaceHolderRecord.Keys)
                {
                    uiItem.SetParent(itemParent, false);
                    uiItem.SetSiblingIndex(dicPlaceHolderRecord[uiItem] + offsetIndex);
                    offsetIndex++;
                }

                //修改被选中item的信息
                foreach (UIDragItem uiItem in dicDraggingItemRecord.Keys)
                {
                    // Each item is put first in the container, so later items end up before
                    // earlier ones.
                    RectTransform rect = uiItem.transform as RectTransform;
                    rect.SetParent(dragingFlowContainer.transform, false);
                    rect.localPosition = Vector3.zero;
                    //因为 dicDraggingItemRecord 列表是从前往后录入的 后录入的要向前排 所以 Sibling Index
                    //总是0替换到前面去
                    rect.SetAsFirstSibling();
                    rect.position = dragTrans.position;
                }

                //正在拖拽的对象放在最后
                dragTrans.SetAsLastSibling();

                //修改流式布局的位置
                int dragItemOffsetCount = 1;//流容器当前设置的索引
                Vector2 anchoredPosOffset = Vector2.zero;
                // Walking from the back and skipping the pressed item, the first
                // draggingOffsetCount - 1 items get a growing offset of 4 right and 4 down per
                // step, and the rest reuse the last offset. With draggingOffsetCount 4 and five
                // other items, the offsets are 4, 8, 12, 12 and 12 units.
                for (int i = dragingFlowContainer.transform.childCount - 1; i >= 0; i--)
                {
                    RectTransform child = dragingFlowContainer.transform.GetChild(i) as RectTransform;
                    if (child != null && child != dragTrans)
                    {
                        if (dragItemOffsetCount < draggingOffsetCount)
                        {
                            anchoredPosOffset += new Vector2(4, -4);
                            child.anchoredPosition = child.anchoredPosition + anchoredPosOffset;
                            dragItemOffsetCount++;
                        }
                        else
                        {
                            child.anchoredPosition = child.anchoredPosition + anchoredPosOffset;
                        }
                    }
                }

                //这个判断是因为一进入就相当于是 非第0 层级进入其他层级
                //避免想象逻辑不在配合 这个判断加上
                if (dicPlaceHolderRecord.Count > 1)
                {
                    // With more than one dragged item, every placeholder except the pressed item's
                    // gets StartReduceAction. A single-item drag leaves its one placeholder alone.
                    foreach (RectTransform placeHolder in dicPlaceHolderRecord.Keys)
                    {
                        if (placeHolder != rectTransDraggingItemPlaceHolder)
                        {
                            UTreeItemPlaceHolder treeItemPlaceHolder = placeHolder.GetComponent<UTreeItemPlaceHolder>();
                            treeItemPlaceHolder.StartReduceAction();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Item 拖动 中 发生的替换逻辑
        /// </summary>
        /// <param name="dragItem"></param>
        /// <param name="eventData"></param>
        protected virtual void OnItemDraggingHandler(UIDragItem dragItem, PointerEventData eventData)
        {
            if (isDragging)
            {
                //修改流式布局的位置 始终保持在当前拖拽的对象上面
                if (dragingFlowContainer != null)
                {
                    //根据屏幕位置适配Worldpos
                    Vector3 anchorPos = Vector3.zero;
                    if (RectTransformUtility.ScreenPointToWorldPointInRectangle(itemParent.parent as RectTransform, eventData.position, eventData.pressEventCamera, out anchorPos))
                    {
                        dragingFlowContainer.transform.position = new Vector3(dragingFlowContainer.transform.position.x, anchorPos.y, dragingFlowContainer.transform.position.z);
                    }

                    RectTransform dragFlowRectTrans = dragingFlowContainer.transform as RectTransform;
                    Bounds dragFlowContainerBnds = CalculateWorldBounds(dragFlowRectTrans);


                    dragingTime = 0;

                    if (pageItemList.Count > 0)
                    {
                        DoDragging(dragFlowContainerBnds);
                    }
                }

                if (m_OnDragging != null)
                {
                    m_OnDragging.Invoke(listDragItemDatas);
                }
            }
        }

        /// <summary>
        /// 拖拽过程中的逻辑
        /// </summary>
        /// <param name="bFlowContainer"></param>
        private void DoDragging(Bounds bFlowContainer)
        {
            try
            {
                //和原始拖动目标对象做比较
                RectTransform currentDragItemRectTrans = dragingItem.transform as RectTransform;

                List<UIDragItem> tempDragItemList = new List<UIDragItem>();

                //本次计算得到的替换对象
                UIDragItem replaceItem = null;

                //这里创建一个临时列表 主要是为了去阻止比较时候是比较拖拽流对象
                for (int i = 0; i < pageItemList.Count; i++)
                {
                    if (!dicDraggingItemRecord.ContainsKey(pageItemList[i]))
                    {
                        UIDragItem uIDragItem = pageItemList[i];
                        tempDragItemList.Add(uIDragItem);
                    }
                }

                UIDragItem unReplaceItem = null;
                for (int i = 0; i < tempDragItemList.Count; i++)
                {
                    UIDragItem temp = tempDragItemList[i];
                    if (temp != null)
                    {
                        RectTransform tempRect = temp.transform as RectTransform;
                        Bounds bCurItem = CalculateWorldBounds(tempRect, false);
                        //当拖拽组的中心点 在当前迭代对象 中心以上
                        if (bFlowContainer.center.y > bCurItem.center.y)
                        {
                            //如果此时是列表第一个的时候 表示拖拽组 需要优先 排在 第一对象的上面 直接替换然后跳出循环
                            if (i == 0)
                            {
                                replaceItem = temp;
                                dragItemStatus = DragItemStatus.SameLevelPrev;
                                break;
                            }
                            else
                            {
                                //判断这个迭代对象是否需要要替换到 拖拽流式容器前方
                                if (unReplaceItem != null)
                                {
                                    replaceItem = unReplaceItem;
                                    dragItemStatus = DragItemStatus.SameLevelAfter;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            //如果当前替换对象是列表最后一个到暂时没有选中替换  表示当前拖拽组应该在最后方
                            //设置替换对象为当前替换对象
                            if (i == tempDragItemList.Count - 1)
                            {
                                replaceItem = temp;
                                dragItemStatus = DragItemStatus.SameLevelAfter;
                                break;
                            }
                            unReplaceItem = temp;
                        }
                    }
                }
                if (replaceItem != null)
                {
                    int index = tempDragItemList.IndexOf(replaceItem);
                    if (dragItemStatus == DragItemStatus.SameLevelAfter)
                    {
                        tempDragItemList.InsertRange(index + 1, dicDraggingItemRecord.Keys);
                    }
                    else if (dragItemStatus == DragItemStatus.SameLevelPrev)
                    {
                        tempDragItemList.InsertRange(index, dicDraggingItemRecord.Keys);
                    }
                }

                //主要是在同级别进行对象排序的时候的情况
                if (replaceItem != null)
                {
                    // Read after the dragged items were inserted into the temporary list. A drop
                    // after the second candidate leaves it at index 1, while a drop before the
                    // first candidate with two dragged items puts that candidate at 2, so the two
                    // gaps get different indices.
                    int targetIndex = tempDragItemList.IndexOf(replaceItem);

                    //处理逻辑选中替换状态
                    SetReplaceItemByDragItem(replaceItem);

                    //这里的target 是 弄了一个临时列表 将页面显示上的多出来的拖拽流给去掉了之后的 同级别替换target

                    //设置最终是最后还是前面添加
                    int lastIndex = 0;
                    //向当前对象后面插入 需要修改索引给予 = + 1
                    int currentItemIndex = replaceItem.transform.GetSiblingIndex();
                    // The new placeholder goes right after the target's sibling position for
                    // SameLevelAfter, or at that position for SameLevelPrev.
                    if (dragItemStatus == DragItemStatus.SameLevelAfter)
                    {
                        lastIndex = currentItemIndex + 1;
                    }//向前面插入不需要修改 索引
                    else if (dragItemStatus == DragItemStatus.SameLevelPrev)
                    {
                        lastIndex = currentItemIndex;
                    }

                    //这个判断 用来阻止 向某个对象后方拖动到他的前方时候不响应 
                    //同理 向某个对象前方拖动到他的后方时候不响应
                    if (targetIndex != willplaceItemLastIndex)
                    {
                        willplaceItemLastIndex = targetIndex;
                        //创建一个被选中的占位符

                        //先为占位符创建出对象
                        GameObject obj = new GameObject();
                        obj.name = "DraggingItemPlaceHolder";
                        RectTransform rect = obj.AddComponent<RectTransform>();

                        //添加到列表中
                        rect.SetParent(itemParent, false);

                        //设置属性
                        rect.pivot = rectTransDraggingItemPlaceHolder.pivot;
                        rect.sizeDelta = currentDragItemRectTrans.sizeDelta;
                        rect.anchorMin = rectTransDraggingItemPlaceHolder.anchorMin;
                        rect.anchorMax = rectTransDraggingItemPlaceHolder.anchorMax;
                        rect.anchoredPosition = rectTransDraggingItemPlaceHolder.anchoredPosition;
                        rect.SetSiblingIndex(lastIndex);


                        //添加占位符标记组件
                        obj.AddComponent<UTreeItemPlaceHolder>();
                        Image temp = obj.AddComponent<Image>();
                        temp.color = new Color(0, 0, 0, 0);

                        UTreeItemPlaceHolder preItemPlaceholder = rectTransDraggingItemPlaceHolder.GetComponent<UTreeItemPlaceHolder>();
                        preItemPlaceholder.StartReduceAction();

                        UTreeItemPlaceHolder addItemPlaceHolder = rect.GetComponent<UTreeItemPlaceHolder>();
                        addItemPlaceHolder.StartIncreaseAction();

                        //替换当前占位符
                        rectTransDraggingItemPlaceHolder = rect;
                    }
                }

            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }


        /// <summary>
        /// Item 拖动 结束处理
        /// </summary>
        /// <param name="dragItem"></param>
        /// <param name="eventData"></param>
        protected virtual void OnItemEndDragHandler(UIDragItem dragItem, PointerEventData eventData)
        {
            if (isDragging)
            {
                try
                {

                    DoEndDrag();

                    //改变数据
                    bool isChanged = ChangeItemOrder(listDragItemDatas, willReplaceItem, dragItemStatus);

                    for (int i = 0; i < listDragItemDatas.Count; i++)
                    {
                        UIDragItem uIDragItem = listDragItemDatas[i].treeItem as UIDragItem;
                        if (uIDragItem != null)
                        {
                            uIDragItem.IsDraging = false;
                        }
                    }

                    // 自订数据 被拖动的列表 替换的对象 替换的状态
                    var dragList = listDragItemDatas;
                    var replaceData = willReplaceItem == null ? null : willReplaceItem.treeData;
                    var dragItemState = dragItemStatus;


                    if (isChanged)
                    {
                        try
                        {
                            if (m_OnEndDrag != null)
                            {
                                m_OnEndDrag.Invoke(dragList, replaceData, dragItemState);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            LogHelper.LogError(ex);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogHelper.LogError(ex);
                }
                //重置拖拽替换参数
                willReplaceItem = null;
                listDragItemDatas = null;
                dragingTime = 0;
                dragingItem = null;
                dragItemStatus = DragItemStatus.None;
                isDragging = false;
            }
        }

        /// <summary>
        /// 处理拖拽结束选中 显示状态
        /// </summary>
        private void DoEndDrag()
        {
            //回滚原本对象
            foreach (UIDragItem uiItem in dicDraggingItemRecord.Keys)
            {
                RectTransform rect = uiItem.transform as RectTransform;
                rect.SetParent(itemParent, false);
                rect.SetSiblingIndex(dicDraggingItemRecord[uiItem]);
            }
            dicDraggingItemRecord.Clear();

            //销毁占位和容器对象
            if (rectTransDraggingItemPlaceHolder != null)
            {
                DestroyImmediate(rectTransDraggingItemPlaceHolder.gameObject);
                rectTransDraggingItemPlaceHolder = null;
            }

            if (dragingFlowContainer != null)
            {
                DestroyImmediate(dragingFlowContainer);
                dragingFlowContainer = null;
            }
            //清空列表
            pageItemList.Clear();

        }

        /// <summary>
        /// 拖动 显示拖动后  数据拖动后
        /// </summary>
        /// <param name="dragItemDataList"></param>
        /// <param name="willReplaceItem"></param>
        /// <param name="dragItemStatus"></param>
        /// <returns></returns>
        public virtual bool ChangeItemOrder(List<UTreeData> dragItemDataList, UTreeItem willReplaceItem, DragItemStatus dragItemStatus)
        {
            bool isChange = false;
            //先检查拖拽列表 里 目标对象是否是自己 或者 自己后的都是 拖拽列表
            //这种不适合要拖拽的目标替换对象 这里只针对拖拽了多个对象的时候
            if (dragItemDataList.Count > 1)
            {
                for (int i = 0; i < dragItemDataList.Count; i++)
                {
                    // Returns false when the target is one of the dragged entries or lies inside
                    // one of them, because moving the group there would put an entry under itself.
                    if (dragItemDataList[i].id == willReplaceItem.treeData.id || IsParent(dragItemDataList[i], willReplaceItem.treeData))
                    {
                        return false;
                    }
                }
            }

            //这个循环主要是处理当前选中对象 在移动了另外一个对象之后 选中状态的UI显示不正确的问题
            //选中状态处理 暂时没用到这个属性 来作为判断 因为 可能存在 快捷删除的时候 需要当前的 选中状态 所以尽量别动

            //我一开始的想法是 选中状态按 onpointerdown 被拖动对象时候的选中状态维持 到 被替换到的选中状态消失为止
            //最简单的想法是先把所有的多选和selectid状态全部取消 实际上是 在 被拖动对象 选择替换到的对象的时候 判断替换目标对象是否有选中状态 有的话 改变 selectid的数据 改变 多选列表 数据
            //image 的 ui显示 还要获取被替换对象 有四种情况
            //1 被拖动的对象是 多选 同级别(itemprev or next)
            //2 多选 同级别(itemparent)
            //3 单一对象 同级别 替换到多选里多选在某一级
            //4 单一选中 子父级别
            int index = 0;
            //先从择取消选中 可能不是这么写 检测不是拖动中的对象 并且是选中的 取消ui显示
            while (index < multiselectItemIdList.Count)
            {
                // The index advances only when an id is kept, because RemoveSelectId shortens the
                // list. Example: with a, b and c selected and b dragged, a is removed at 0, b is
                // kept and the index moves to 1, and c is removed there, leaving only b.
                bool isRepeat = false;
                for (int j = 0; j < dragItemDataList.Count; j++)
                {
                    if (multiselectItemIdList[index] == dragItemDataList[j].id)
                    {
                        isRepeat = true;
                        break;
                    }
                }
                if (!isRepeat)
                {
                    UIDragItem uIDragItem = GetTreeItem(multiselectItemIdList[index]) as UIDragItem;
                    if (uIDragItem != null)
                    {
                        uIDragItem.Deselect();
                    }
                    RemoveSelectId(multiselectItemIdList[index]);
                }
                else
                {
                    index++;
                }
            }

            //接着处理被拖动对象的 选中数据和 ui选中状态 这部分之后是做了多选对象的能搞释放归拢后的选中 
            //就是状态2的情况 但是在数据上 全选的时候 使用了一个专门的状态来进行处理 勉强 所以 之后的ui选中状态 应该是 直接处理 状态2 几种情况
            //应该统一起来 将情况1 2 3 判断通过 到 多选ui取消状态里 只处理 状态2对象
            for (int j = 0; j < dragItemDataList.Count; j++)
            {
                // The dragged ids are added again and their items highlighted, so they stay
                // selected after the move.
                AddSelectId(dragItemDataList[j].id);
                UTreeItem tTreeItem = GetItem(dragItemDataList[j].id);
                if (tTreeItem != null)
                {
                    tTreeItem.Select();
                }
            }

            //检测状态 被替换对象不为空
            if (willReplaceItem == null)
            {
                // Without a target the pressed item is used; it is still set because
                // OnItemEndDragHandler clears it only after this call.
                willReplaceItem = dragingItem;
            }
            // Reached only when there was no pressed item either. With NoneItem, every dragged
            // entry goes to the end of the roots, in list order.
            if (willReplaceItem == null)
            {
                //检测到没有替换对象 并且状态为 不同层级拖入
                if (dragItemStatus == DragItemStatus.NoneItem)
                {
                    //用来 进入不同层级
                    for (int i = 0; i < dragItemDataList.Count; i++)
                    {
                        //从当前容器列表移除
                        RemoveFromParentChilds(dragItemDataList[i]);
                        dragItemDataList[i].parentID = "0";
                        //添加到根容器
                        AddItemToTreeRoot(dragItemDataList[i]);
                        //移动到列表末尾的目标位置
                        MoveToListEnd(dragItemDataList[i]);


                        UTreeItem tTreeItem = GetItem(dragItemDataList[i].id);
                        tTreeItem.Select();
                        willReplaceItem = tTreeItem;
                    }

                    isChange = true;
                }
            }
            else if (dragItemDataList.Count == 1 && willReplaceItem.treeData == dragItemDataList[0])
            {
                //这里判断 只拖拽了一个对象时候 不发生改变该如何处理
                //需要 两个条件 1：拖拽对象 和 被替换对象相同 2：只能拖动一个对象
                //所以仅判断index和id
                int convertIndex = TreeRootList.IndexOf(dragItemDataList[0]);
                // One item was dropped on itself. The data is left unchanged, and only its view is
                // put back at its root position plus one, the offset for the content's first
                // child. isChange stays false, so no end event fires.
                if (dragItemDataList[0].treeItem != null)
                {
                    dragItemDataList[0].treeItem.transform.SetSiblingIndex(convertIndex + 1);
                }
            }
            else
            {
                // DifferentLevel makes each dragged entry a child of the target, walking the list
                // backwards. An entry is skipped when the target lies inside it, and all are
                // skipped when the target does not accept children.
                if (dragItemStatus == DragItemStatus.DifferentLevel)
                {
                    //反排序
                    for (int i = dragItemDataList.Count - 1; i >= 0; i--)
                    {
                        //不拖动到自己或者自己的父级 防止循环引用
                        //并且允许替换层级 以及 检查替换条件
                        if (!IsParent(willReplaceItem.treeData, dragItemDataList[i]) && willReplaceItem.ReceiveChild)
                        {
                            RemoveItemFromTreeRoot(dragItemDataList[i]);
                            ChangeParent(dragItemDataList[i], willReplaceItem.treeData);
                            //一定发生了层级改变所以isChange肯定是true
                            isChange = true;
                        }
                    }
                }
                else if (dragItemStatus == DragItemStatus.SameLevelPrev)
                {
                    // SameLevelPrev moves each entry to the roots and places it before the target,
                    // in list order, so [x, y] before T gives x, T and then x, y, T. The reorder
                    // happens only when the target is itself a root entry, since MoveToNodePrev
                    // requires equal parent ids.
                    for (int i = 0; i < dragItemDataList.Count; i++)
                    {
                        //从当前容器列表移除
                        RemoveFromParentChilds(dragItemDataList[i]);
                        dragItemDataList[i].parentID = "0";
                        //添加到根容器
                        AddItemToTreeRoot(dragItemDataList[i]);
                        //移动到目标对象的前面
                        MoveToNodePrev(dragItemDataList[i], willReplaceItem.treeData);
                        //必须先添加到根容器 之前添加到根容器 之后移动位置
                        AddSelectId(dragItemDataList[i].id);
                        //添加到多选里
                        UTreeItem tTreeItem = GetItem(dragItemDataList[i].id);
                        if (tTreeItem != null)
                        {
                            tTreeItem.Select();
                        }

                        isChange = true;
                    }
                }
                else if (dragItemStatus == DragItemStatus.SameLevelAfter)
                {
                    // SameLevelAfter walks the list backwards, so each insert right after the
                    // target pushes the earlier ones down: [x, y] after T gives T, y and then T,
                    // x, y. A root target makes the entries roots. A child target moves them under
                    // the target's parent, after the target. isChange is set even when no entry
                    // passed the checks.
                    for (int i = dragItemDataList.Count - 1; i >= 0; i--)
                    {
                        if (willReplaceItem.treeData.parentID == "0")
                        {
                            //从当前容器列表移除
                            RemoveFromParentChilds(dragItemDataList[i]);
                            dragItemDataList[i].parentID = "0";
                            //添加到根容器
                            AddItemToTreeRoot(dragItemDataList[i]);
                            //移动到目标对象的后面
                            MoveToNodeAfter(dragItemDataList[i], willReplaceItem.treeData);
                            //必须先添加到根容器 之前添加到根容器 之后移动位置
                            AddSelectId(dragItemDataList[i].id);
                            //添加到多选里
                            UTreeItem tTreeItem = GetItem(dragItemDataList[i].id);
                            if (tTreeItem != null)
                            {
                                tTreeItem.Select();
                            }
                        }
                        else
                        {
                            UTreeData target = willReplaceItem.treeData;
                            if (!IsParent(target, dragItemDataList[i]) && willReplaceItem.ReceiveChild)
                            {
                                RemoveItemFromTreeRoot(dragItemDataList[i]);
                                ChangeParent(dragItemDataList[i], target.parentID);
                                MoveToNodeAfter(dragItemDataList[i], target);

                                //额外一步 在单独的 自己的父级节点中 排序 拖拽节点 
                                //检查parent节点 是否 包含 目标节点
                                UTreeData targetData = GetItemData(dragItemDataList[i].parentID);
                                // After the reparent and MoveToNodeAfter, the entry is placed
                                // right after the target once more, directly in the parent's child
                                // list, when both are in it.
                                if (targetData != null && targetData.childTreeDatas.Contains(dragItemDataList[i]) && targetData.childTreeDatas.Contains(target))
                                {
                                    targetData.childTreeDatas.Remove(dragItemDataList[i]);
                                    int curIndex = targetData.childTreeDatas.IndexOf(target);
                                    targetData.childTreeDatas.Insert(curIndex + 1, dragItemDataList[i]);
                                }


                            }
                        }
                    }

                    isChange = true;
                }
            }
            return isChange;
        }


        /// <summary>
        /// 批量改变
        /// </summary>
        /// <param name="listItemData"></param>
        /// <param name="listPreIndexs"></param>
        /// <param name="listTargetIndexs"></param>
        /// <returns></returns>
        public virtual bool ChangeItemOrder(List<UTreeData> listItemData, List<int> listPreIndexs, List<int> listTargetIndexs)
        {
            bool isChanged = false;
            if (listItemData != null && listTargetIndexs != null && listPreIndexs != null)
            {
                if (listItemData.Count > 0 && listItemData.Count == listTargetIndexs.Count && listPreIndexs.Count == listTargetIndexs.Count)
                {
                    //先处理 更改层级影响到的位置问题
                    int index = 0;
                    //先从择取消选中 可能不是这么写 检测不是拖动中的对象 并且是选中的 取消ui显示
                    while (index < multiselectItemIdList.Count)
                    {
                        bool isRepeat = false;
                        for (int j = 0; j < listItemData.Count; j++)
                        {
                            if (multiselectItemIdList[index] == listItemData[j].id)
                            {
                                isRepeat = true;
                                break;
                            }
                        }
                        if (!isRepeat)
                        {
                            UIDragItem uIDragItem = GetTreeItem(multiselectItemIdList[index]) as UIDragItem;
                            if (uIDragItem != null)
                            {
                                uIDragItem.Deselect();
                            }
                            RemoveSelectId(multiselectItemIdList[index]);
                        }
                        else
                        {
                            index++;
                        }
                    }

                    // All entries are detached and marked as roots before any is placed, so each
                    // target index applies, in list order, to the root list built up so far. An
                    // exception is logged, the entries placed before it stay placed, and isChanged
                    // reports true if any was.
                    try
                    {
                        //遍历移动的列表
                        for (int i = 0; i < listItemData.Count; i++)
                        {
                            //从当前容器列表移除
                            UTreeData tempData = listItemData[i];
                            RemoveFromParentChilds(tempData);
                            tempData.parentID = "0";
                        }

                        for (int i = 0; i < listItemData.Count; i++)
                        {
                            int targetIndex = listTargetIndexs[i];
                            UTreeData tempData = listItemData[i];
                            //添加到根容器
                            AddItemToTreeRoot(tempData);
                            //移动到目标位置
                            MoveToNode(tempData, targetIndex);

                            isChanged = true;
                            AddSelectId(tempData.id);
                            //添加到多选里
                            UTreeItem tTreeItem = GetItem(tempData.id);
                            if (tTreeItem != null)
                            {
                                tTreeItem.Select();
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LogHelper.LogError(ex);
                    }
                }
            }
            return isChanged;
        }

        /// <summary>
        /// 根据数据获取 是显示上的第几个item
        /// 注意： 因为滚动窗口子对象 是该item的对象 所以获取自的index需要-1
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual int GetTreeItemIndexByTreeData(object data)
        {
            int result = -1;
            if (data != null)
            {
                UTreeData uTreeData = GetTreeData(data);
                if (uTreeData != null)
                {
                    UTreeItem item = GetTreeItem(uTreeData.id);
                    if (item != null)
                    {
                        result = item.transform.GetSiblingIndex() - 1;
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// 根据屏幕拖拽位置获取数据下标
        /// </summary>
        /// <param name="vScreenPos"></param>
        /// <returns></returns>
        public int GetItemIndexByScreenPos(Vector2 vScreenPos)
        {
            int targetIndex = TreeRootList.Count - 1;
            if (targetIndex < 0)
            {
                targetIndex = 0;
            }

            for (int i = 0; i < TreeRootList.Count; i++)
            {
                UTreeData uTreeData = TreeRootList[i];
                if (uTreeData != null && uTreeData.treeItem != null)
                {
                    RectTransform rect = uTreeData.treeItem.transform as RectTransform;

                    var itemBounds = CalculateWorldBounds(rect);
                    var itemMinY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(itemBounds.center + new Vector3(0, -itemBounds.extents.y, 0)).y;
                    var itemMaxY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(itemBounds.center + new Vector3(0, itemBounds.extents.y, 0)).y;

                    if ((itemMinY < vScreenPos.y && itemMaxY > vScreenPos.y) ||
                        itemMinY == vScreenPos.y || Mathf.Approximately(itemMinY, vScreenPos.y) ||
                        itemMaxY == vScreenPos.y || Mathf.Approximately(itemMaxY, vScreenPos.y))
                    {
                        //这个判断 第一个判断用来精确判断区域 后面的两个判断 用来确保相等的判断成立
                        //需要注意 此判断要先判断 因为第一个 Item 用来 处理 弹性边界拖拽出去的时候 显示为第一个的情况
                        targetIndex = i;
                        break;
                    }
                    else if (itemMaxY < vScreenPos.y)
                    {
                        //位置在当前对象上方 统一 -1 处理 获取合适的值
                        targetIndex = i - 1;
                        if (targetIndex < 0)
                        {
                            targetIndex = 0;
                        }
                        break;
                    }
                }
            }
            return targetIndex;
        }


        /// <summary>
        /// Auto-scrolls during a drag when the floating container's centre is within half an item
        /// height of the viewport's top or bottom edge and no drag event has reset the timer for
        /// 0.05 s. It then picks a root entry that is not being dragged near that edge, scrolls it
        /// into view, makes it the drop target and restarts the timer. Outside the bands the timer
        /// is reset.
        /// </summary>
        protected virtual void Update()
        {
            //判断当前拖拽流对象进入滚动范围的时候需要达到的时间才可滚动
            if (isDragging && dragingItem != null && dragingFlowContainer != null)
            {
                RectTransform dragFlowRectTrans = dragingFlowContainer.transform as RectTransform;
                Bounds dragFlowContainerBnds = CalculateWorldBounds(dragFlowRectTrans);

                var dragMinY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(dragFlowContainerBnds.center + new Vector3(0, -dragFlowContainerBnds.extents.y, 0)).y;
                var dragMaxY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(dragFlowContainerBnds.center + new Vector3(0, dragFlowContainerBnds.extents.y, 0)).y;
                var dragCenterY = (dragMaxY + dragMinY) * 0.5f;



                //获取mask 的bounds
                RectTransform maskRect = transform as RectTransform;
                // The viewport is measured from this object's own rect without its children, so
                // the list content does not enlarge it.
                Bounds maskBnds = CalculateWorldBounds(maskRect, false);
                var maskMinY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(maskBnds.center + new Vector3(0, -maskBnds.extents.y, 0)).y;
                var maskMaxY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(maskBnds.center + new Vector3(0, maskBnds.extents.y, 0)).y;
                //这个判断为了重置计时器
                //1 鼠标还在范围外完全移动到当前拖拽item上方
                //2 原本在界面中 没有在拖拽到范围外的情况下释放拖拽对象 因为只有这两种情况才会触发结束拖拽
                //重置计时器 判断 是是否进行 滚动发送命令
                bool isUpOver = false;
                bool isDownOver = false;
                // Example: a viewport top at screen y 800 and an item height of 40 give a top band
                // from 780 upwards.
                if (dragCenterY >= (maskMaxY - (itemScreenHeight / 2)))
                {
                    isUpOver = true;
                }
                else if (dragCenterY <= (maskMinY + (itemScreenHeight / 2)))
                {
                    isDownOver = true;
                }

                if (isUpOver || isDownOver)
                {
                    dragingTime += Time.deltaTime;

                    if (dragingTime >= 0.05f)
                    {
                        UTreeItem uTreeItem = null;
                        List<UTreeData> childList = new List<UTreeData>();
                        childList.AddRange(TreeRootList);

                        //删除这部分对象不考虑
                        foreach (UIDragItem uiItem in dicDraggingItemRecord.Keys)
                        {
                            if (childList.Contains(uiItem.treeData))
                            {
                                childList.Remove(uiItem.treeData);
                            }
                        }

                        //找到与拖拽流位置相交的对象
                        for (int i = 0; i < childList.Count; i++)
                        {
                            UTreeData data = childList[i];
                            if (data != null && data.treeItem != null)
                            {
                                // Near the top edge, a root qualifies when its span contains the
                                // container's top. Near the bottom edge, it qualifies when its
                                // bottom lies clearly below the container's bottom. The first
                                // qualifying root in list order wins.
                                bool isReplace = false;
                                RectTransform rect = data.treeItem.transform as RectTransform;
                                Bounds bItem = CalculateWorldBounds(rect);
                                var itemMinY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(bItem.center + new Vector3(0, -bItem.extents.y, 0)).y;
                                var itemMaxY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(bItem.center + new Vector3(0, bItem.extents.y, 0)).y;


                                //判断拖拽逻辑bounds 在物体内
                                if (isUpOver)
                                {
                                    //判断规则为 和 拖拽流的顶部 值 进行比较
                                    if (itemMinY < dragMaxY && itemMaxY > dragMaxY)
                                    {
                                        isReplace = true;
                                    }
                                }
                                else
                                {
                                    //判断规则为 和 拖拽流的底部 值 进行比较
                                    if (itemMinY < dragMinY && !Mathf.Approximately(itemMinY, dragMinY))
                                    {
                                        isReplace = true;
                                    }
                                }

                                if (isReplace)
                                {
                                    uTreeItem = data.treeItem;
                                    break;
                                }
                            }
                        }


                        //到达指定index item滚轮 滚动到该位置
                        if (uTreeItem != null)
                        {
                            ScrollToItem(uTreeItem.transform as RectTransform);

                            SetReplaceItemByDragItem(uTreeItem);
                        }

                        dragingTime = 0;
                    }
                }
                else
                {
                    //这个判断主要是为了 快速移动鼠标的时候 上述会重新置dragtime的 但是还是会 影响到滚动
                    dragingTime = 0;
                }
            }
        }

        /// <summary>
        /// 鼠标进入逻辑处理
        /// </summary>
        protected virtual void OnPointerEnterHandler(UIDragItem dragItem, PointerEventData eventData, GameObject enterItem)
        {
            if (isDragging && enterItem != null)
            {
            }
        }

        /// <summary>
        /// 设置一个替换对象
        /// </summary>
        /// <param name="dragItem"></param>
        private void SetReplaceItemByDragItem(UTreeItem dragItem)
        {
            if (dragItem != null)
            {
                if (willReplaceItem != dragItem)
                {
                    willReplaceItem = dragItem;
                    CalcItemYScreenPosition(dragItem.transform as RectTransform);
                }
            }
        }

        /// <summary>
        /// 取消选中后 接受事件进行处理
        /// </summary>
        /// <param name="dragItem"></param>
        /// <param name="eventData"></param>
        protected virtual void OnDeselect(UIDragItem dragItem, BaseEventData eventData)
        {
            if (m_OnDeselect != null)
            {
                m_OnDeselect.Invoke(dragItem, eventData);
            }
        }

        /// <summary>
        /// 计算高度
        /// </summary>
        /// <param name="rectTransform"></param>
        private void CalcItemYScreenPosition(RectTransform rectTransform)
        {
            if (rectTransform != null)
            {
                Bounds bItem = CalculateWorldBounds(rectTransform);
                //计算 宽度 上下
                var itemMinX = SylaTec.CameraManager.UICamera.WorldToScreenPoint(bItem.center + new Vector3(bItem.extents.x, 0, 0)).x;
                var itemMaxX = SylaTec.CameraManager.UICamera.WorldToScreenPoint(bItem.center + new Vector3(-bItem.extents.x, 0, 0)).x;

                var itemMinY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(bItem.center + new Vector3(0, bItem.extents.y, 0)).y;
                var itemMaxY = SylaTec.CameraManager.UICamera.WorldToScreenPoint(bItem.center + new Vector3(0, -bItem.extents.y, 0)).y;

                itemScreenHeight = itemMinY - itemMaxY;
                itemYScreenPosition = (itemMinY + itemMaxY) / 2;
                itemXScreenPosition = (itemMinX + itemMaxX) / 2;

            }
        }

        /// <summary>
        /// 框 UI 屏幕坐标
        /// </summary>
        /// <param name="content"></param>
        /// <param name="includeChild"></param>
        /// <returns></returns>
        public static Bounds CalculateWorldBounds(RectTransform content, bool includeChild = true)
        {
            Bounds bound = new Bounds();
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);

            GetRect(content, ref min, ref max, includeChild);

            bound.size = max - min;
            bound.center = (max + min) / 2.0f;
            bound.extents = bound.size / 2.0f;
            bound.min = bound.center - bound.extents;
            bound.max = bound.center + bound.extents;
            return bound;
        }




        /// <summary>
        /// 获取矩形
        /// </summary>
        /// <param name="content"></param>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="includeChild"></param>
        public static void GetRect(RectTransform content, ref Vector2 min, ref Vector2 max, bool includeChild = true)
        {
            if (content != null)
            {
                var corners = new Vector3[4];
                content.GetWorldCorners(corners);

                min.x = Mathf.Min(min.x, corners[0].x, corners[2].x);
                min.y = Mathf.Min(min.y, corners[0].y, corners[2].y);
                max.x = Mathf.Max(max.x, corners[0].x, corners[2].x);
                max.y = Mathf.Max(max.y, corners[0].y, corners[2].y);

                // Children whose own active flag is off are skipped. Each recursive call uses the
                // default includeChild, so the whole active subtree is covered. A child without a
                // RectTransform contributes nothing, because the null check stops it.
                if (includeChild)
                {
                    var enumerator = content.childCount;
                    for (int i = 0, imax = enumerator; i < imax; i++)
                    {
                        var child = content.GetChild(i);
                        if (child.gameObject.activeSelf)
                        {
                            GetRect(child as RectTransform, ref min, ref max);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Passes straight to the base.
        /// </summary>
        protected virtual void OnItemAdd(UTreeItem item)
        {
            base.OnItemAdd(item);
        }

        /// <summary>
        /// Unsubscribes every handler InitItem attached, so a removed item no longer drives this
        /// list.
        /// </summary>
        protected override void OnItemRemove(UTreeItem item)
        {
            base.OnItemRemove(item);

            UIDragItem uiItem = item as UIDragItem;
            if (uiItem != null)
            {
                uiItem.onBeginDrag.RemoveListener(OnItemBeginDragHandler);

                uiItem.onDraging.RemoveListener(OnItemDraggingHandler);

                uiItem.onEndDrag.RemoveListener(OnItemEndDragHandler);

                uiItem.onPointerEnter.RemoveListener(OnPointerEnterHandler);

                uiItem.onPointDown.RemoveListener(OnPointDown);

                uiItem.onPointUp.RemoveListener(OnPointUp);

                uiItem.onDeselect.RemoveListener(OnDeselect);
            }
        }


        /// <summary>
        /// Item开始拖动委托
        /// </summary>
        [System.Serializable]
        public class BeginDrag : UnityEvent<List<UTreeData>>
        {

        }

        /// <summary>
        /// Item拖动中委托
        /// </summary>
        [System.Serializable]
        public class Dragging : UnityEvent<List<UTreeData>>
        {

        }

        /// <summary>
        /// Item结束拖动委托
        /// </summary>
        [System.Serializable]
        public class EndDrag : UnityEvent<List<UTreeData>, UTreeData, DragItemStatus>
        {

        }

        /// <summary>
        /// Item选中委托
        /// </summary>
        [System.Serializable]
        public class SelectEvent : UnityEvent<UIDragItem>
        {

        }

        /// <summary>
        /// 全选
        /// </summary>
        [System.Serializable]
        public class SelectAllEvent : UnityEvent
        {

        }

        /// <summary>
        /// Carries the deselected item and the event data; raised from OnDeselect.
        /// </summary>
        [System.Serializable]
        public class DeselectEvent : UnityEvent<UIDragItem, BaseEventData>
        {

        }

        /// <summary>
        /// 拖拽item停靠的状态
        /// </summary>
        public enum DragItemStatus
        {
            /// <summary>
            /// 无效状态 没找到停靠的对象
            /// </summary>
            None,
            /// <summary>
            /// 不同层级停靠
            /// </summary>
            DifferentLevel,
            /// <summary>
            /// 相同层级向前停靠
            /// </summary>
            SameLevelPrev,
            /// <summary>
            /// 相同层级向后停靠
            /// </summary>
            SameLevelAfter,
            /// <summary>
            /// 同级别替换
            /// </summary>
            SameLevelReplace,
            /// <summary>
            /// 无停靠对象  有停靠流
            /// </summary>
            NoneItem
        }
    }
}
