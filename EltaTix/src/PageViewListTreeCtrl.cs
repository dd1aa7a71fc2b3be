/*
 * Runs the page thumbnail list and turns presses on empty space into selections. A press on the
 * content area is mapped to the row whose slot holds it, noting whether it fell in the gap above
 * that row; a press on the viewport picks the last row. Choose selects that row with the held
 * modifier keys and records it as an anchor. The SelectItem override then uses the anchor so that
 * a later shift-click extends from the gap. After a drag, the numbers and visible thumbnails are
 * refreshed for the new order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PRIRAVEXCommon;
using GalroRo;
using SylaTec;
using PriviZo.PPTFile;
using PriviZo.PPTPage;

namespace EltaTix
{
    public class PageViewListTreeCtrl : UIListTreeCtrl
    {
        private Transform _viewportTrans = null;
        private Transform _contentTrans = null;

        /// <summary>
        /// These fields describe the last blank-area press: whether an anchor exists, which row was
        /// chosen, whether the press was in the gap above it, and whether Shift was up at the time.
        /// </summary>
        private bool _isSelectingBlankArea = false;

        private PageViewItem _blankAreaDragItem = null;

        private bool _blankIsPrev = false;

        /// <summary>
        /// True only while Choose is calling SelectItem, so the override can tell blank-area
        /// selections from direct ones.
        /// </summary>
        private bool _isSelecting = false;

        private bool _isNotShift = false;

        protected override void Awake()
        {
            base.Awake();

            _viewportTrans = ExtensionMethod.FindDeepChild(gameObject.transform, "Viewport", true);
            PointerDownEventListener.Get(_viewportTrans.gameObject).AddListener(OnPointDownViewport);

            _contentTrans = ExtensionMethod.FindDeepChild(gameObject.transform, "Content", true);
            PointerDownEventListener.Get(_contentTrans.gameObject).AddListener(OnPointDownContent);
        }

        /// <summary>
        /// When the anchor came from a press without Shift and this is a shift-click without Ctrl,
        /// the row next to the gap on the click's side is first selected on its own. Example: a
        /// press in the gap above row 4 anchors row 4 with the gap before it. A shift-click on row
        /// 1 then first selects row 3, while a shift-click on row 6 adds no step. Sibling order
        /// under Content must match tree-data order.
        /// </summary>
        public override void SelectItem(UTreeData uTreeData, bool ctrl, bool shift)
        {
            bool multiTargetItem = false;

            if (_isSelectingBlankArea && _isNotShift && !ctrl && shift)
            {
                if (_blankAreaDragItem != null)
                {
                    int clickIndex = GetTreeDataIndex(uTreeData.id);
                    int blankIndex = GetTreeDataIndex(_blankAreaDragItem.treeData.id);
                    if (clickIndex < blankIndex)
                    {
                        if (_blankIsPrev)
                        {
                            if (blankIndex > 0)
                            {
                                SelectItem(_contentTrans.GetChild(blankIndex - 1).GetComponent<PageViewItem>(), false, false);
                            }
                        }
                    }
                    else if (clickIndex > blankIndex)
                    {
                        if (!_blankIsPrev)
                        {
                            if (blankIndex + 1 < ItemList.Count)
                            {
                                SelectItem(_contentTrans.GetChild(blankIndex + 1).GetComponent<PageViewItem>(), false, false);
                            }
                        }
                    }

                    multiTargetItem = true;
                }
            }

            // A Ctrl-click that does not come from Choose while an anchor exists becomes a plain
            // click.
            if (ctrl && !_isSelecting && _isSelectingBlankArea)
            {
                ctrl = false;
                shift = false;
            }

            // Any direct call clears the anchor, and so does a shift-click without Ctrl; Choose
            // records a new one afterwards.
            if (!_isSelecting || !ctrl && shift)
            {
                ResetBlankArea();
            }

            base.SelectItem(uTreeData, ctrl, shift);

            if (multiTargetItem)
            {
                multiselectItemIdList.Sort();
            }
        }

        public override void SelectAll()
        {
            base.SelectAll();

            ResetBlankArea();
        }

        /// <summary>
        /// Ignored during a drag or on a middle-button press. Otherwise the last row is chosen,
        /// with the gap treated as after it.
        /// </summary>
        private void OnPointDownViewport(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (isDragging || Input.GetMouseButtonDown(2))
            {
                return;
            }

            int contentChildCount = _contentTrans.childCount;
            if (contentChildCount > 0)
            {
                Choose(contentChildCount - 1, false);
            }
        }

        private void OnPointDownContent(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (isDragging || Input.GetMouseButtonDown(2))
            {
                return;
            }

            RectTransform contentTrans = _contentTrans as RectTransform;

            int contentChildCount = contentTrans.childCount;
            if (contentChildCount > 0)
            {
                int selectIndex = -1;
                bool blankIsPrev = false;

                VerticalLayoutGroup contentVLayout = contentTrans.GetComponent<VerticalLayoutGroup>();
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(contentTrans, eventData.position, eventData.pressEventCamera, out localPoint);

                // The absolute local y is taken as the distance down from the top of the content,
                // less the layout's top padding.
                float offset = Mathf.Abs(localPoint.y);
                offset -= contentVLayout.padding.top;

                bool isFirst = true;

                // Walks the active rows from top to bottom, subtracting the spacing before each
                // row and its height until the distance runs out. Example with no padding,
                // 100-high rows and spacing 10: a press at 205 leaves 105 after row 0, then 95
                // after the spacing and -5 after row 1, so row 1 is chosen with no gap. A press at
                // 104 is already at -6 after the spacing, so row 1 is chosen with the gap before
                // it.
                for (int i = 0; i < contentChildCount; i++)
                {
                    Transform childTrans = contentTrans.GetChild(i);

                    if (!childTrans.gameObject.activeSelf)
                    {
                        continue;
                    }

                    var tempTrans = childTrans as RectTransform;
                    float childHeight = tempTrans.rect.height;
                    float halfChildHeight = childHeight * 0.5f;

                    selectIndex = childTrans.GetSiblingIndex();

                    if (isFirst)
                    {
                        offset -= childHeight;
                        blankIsPrev = true;
                    }
                    else
                    {
                        offset -= contentVLayout.spacing;
                        blankIsPrev = offset <= 0;
                        offset -= childHeight;
                    }

                    if (offset <= 0)
                    {
                        break;
                    }

                    isFirst = false;
                }

                // Stays -1 only when no row is active, and then nothing is chosen.
                if (selectIndex < 0)
                {
                    return;
                }

                if (selectIndex >= contentChildCount)
                {
                    selectIndex = contentChildCount - 1;
                    blankIsPrev = false;
                }

                Choose(selectIndex, blankIsPrev);
            }
        }

        /// <summary>
        /// Modifier keys are read from the keyboard, not from the event. _isSelecting brackets the
        /// SelectItem calls so the override knows their origin, and the anchor is recorded
        /// afterwards because SelectItem may clear it.
        /// </summary>
        private void Choose(int selectIndex, bool blankIsPrev)
        {
            int contentChildCount = _contentTrans.childCount;
            if (selectIndex < contentChildCount)
            {
                _isSelecting = true;

                bool ctrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
                bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

                var item = _contentTrans.GetChild(selectIndex).GetComponent<PageViewItem>();

                if (ctrl)
                {
                    SelectItem(item, true, false);
                }
                else if (shift)
                {
                    SelectItem(item, false, true);

                    if (_isSelectingBlankArea)
                    {
                        multiselectItemIdList.Sort();
                    }
                }
                else
                {
                    SelectItem(item, false, false);
                }

                _isSelecting = false;

                _isSelectingBlankArea = true;
                _blankAreaDragItem = item;
                _blankIsPrev = blankIsPrev;
                _isNotShift = !shift;
            }
        }

        private void ResetBlankArea()
        {
            _isSelectingBlankArea = false;
            _blankAreaDragItem = null;
            _blankIsPrev = false;
        }

        public void RebuildLayout()
        {
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(_contentTrans as RectTransform);
        }

        /// <summary>
        /// Labels each root item 1 to n by its position in TreeRootList; every root's tree item is
        /// expected to be a PageViewItem.
        /// </summary>
        public void RefreshNumber()
        {
            for (int i = 0; i < TreeRootList.Count; i++)
            {
                var item = TreeRootList[i].treeItem as PageViewItem;
                item.SetNumber(i + 1);
            }
        }

        public void RefreshThumbnail()
        {
            if (TreeRootList != null && TreeRootList.Count > 0)
            {
                Task.CreateTask(DoRefreshThumbnail(), true);
            }
        }

        /// <summary>
        /// After one frame, requests snapshots only for rows that are currently visible. An
        /// exception stops the loop and is logged.
        /// </summary>
        private System.Collections.IEnumerator DoRefreshThumbnail()
        {
            yield return null;

            try
            {
                if (TreeRootList != null)
                {
                    for (int i = 0; i < TreeRootList.Count; i++)
                    {
                        var item = TreeRootList[i].treeItem as PageViewItem;
                        if (item != null && item.IsVisiable)
                        {
                            if (item.treeData != null && item.treeData.data != null && item.treeData.data is PageInstance)
                            {
                                PageInstance page = item.treeData.data as PageInstance;
                                SnapshotHelper.SnapshotPageImmediately(page);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, "");
            }
        }

        /// <summary>
        /// Collapses a multi-selection to one row: the first when IsSelectAll and isCtrlA are both
        /// set, otherwise the last selected.
        /// </summary>
        public void OnFocuseScene()
        {
            var items = GetSelectItem();

            if (items != null && items.Count > 0)
            {
                if (IsSelectAll && isCtrlA)
                {
                    SelectItem(GetFirstSelectItem(), false, false);
                }
                else
                {
                    SelectItem(GetLastSelectItem(), false, false);
                }
            }
        }

        /// <summary>
        /// Once a drag has started, every selected row hides its number, and snapshots are loaded
        /// for the last draggingOffsetCount rows under the same parent: with 20 rows and a count of
        /// 3, that is rows 17 to 19.
        /// </summary>
        protected override void OnItemBeginDragHandler(UIDragItem dragItem, PointerEventData eventData)
        {
            base.OnItemBeginDragHandler(dragItem, eventData);

            if (isDragging)
            {
                var items = GetSelectItem();
                if (items != null)
                {
                    if (items.Count > 0)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            var pageItem = items[i].GetComponent<PageViewItem>();
                            pageItem.SetDraggingStyle();
                        }

                        var parent = items[0].transform.parent;

                        if (parent != null)
                        {
                            int childCount = parent.childCount;
                            for (int i = 0; i < childCount; i++)
                            {
                                var pageItem = parent.GetChild(i).GetComponent<PageViewItem>();
                                if (pageItem != null)
                                {
                                    if (i >= childCount - draggingOffsetCount)
                                    {
                                        pageItem.LoadResource();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void OnItemEndDragHandler(UIDragItem dragItem, PointerEventData eventData)
        {
            bool itemDragging = false;
            // The value is read before the base handler runs, so the work below depends on whether
            // a drag was in progress when it ended. That work shows the numbers again, refreshes
            // visible thumbnails and renumbers rows in their new order, logging any exception.
            itemDragging = isDragging;

            base.OnItemEndDragHandler(dragItem, eventData);

            if (itemDragging)
            {
                try
                {
                    var items = GetSelectItem();

                    if (items != null)
                    {
                        for (int i = 0; i < items.Count; i++)
                        {
                            var pageItem = items[i].GetComponent<PageViewItem>();
                            pageItem.SetOnDragEndStyle();
                        }
                    }

                    RefreshThumbnail();

                    RefreshNumber();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e, "");
                }
            }
        }

        protected override void OnItemAdd(UTreeItem item)
        {
            base.OnItemAdd(item);
        }

        protected override void OnItemRemove(UTreeItem item)
        {
            base.OnItemRemove(item);
        }
    }
}
