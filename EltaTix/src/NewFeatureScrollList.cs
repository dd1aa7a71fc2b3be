/*
 * Drives a horizontal paging carousel of feature cards, with a row of dot toggles as its page
 * indicator. SetDataList computes one normalized scroll position per item and sizes the dot row to
 * the item count. On drag end, the release position is pushed further in the drag direction and
 * snapped to the nearest item, and Update eases the ScrollRect there. The index is then raised
 * through OnEndDragAction, whose handler turns on the matching dot. Turning a dot on also moves
 * the list to that dot's index.
 */
using SylaTec;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 循环加载Scroll List
    /// </summary>
    internal class NewFeatureScrollList : BaseLoopList<NewFeatureScrollItem, NewFeatureData>, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Sensitivity scales how far a drag is extended past the release point; Smooting sets how
        /// fast the snap finishes, which takes 1/Smooting seconds.
        /// </summary>
        public float Sensitivity = 0.3f;
        public float Smooting = 4;

        /// <summary>
        /// 拖拽完成的事件 暴露一个index出去 方便外部处理自己的东西
        /// </summary>
        public event Action<int> OnEndDragAction;

        /// <summary>
        /// Normalized horizontal position of each item, from 0 for the first to 1 for the last; it
        /// stays empty with fewer than two items.
        /// </summary>
        private readonly List<float> _posList = new List<float>();
        private float _startDragHorizontal;
        private float _targethorizontal = 0;
        /// <summary>
        /// True once the snap has reached its target; Update animates only while this is false and
        /// no drag is in progress.
        /// </summary>
        private bool _stopMove = true;
        private float _moveStartTime;
        private bool _isDrag = false;

        private ToggleGroup _dotToggleGroup;
        private Toggle _firstToggle;

        protected override void Awake()
        {
            base.Awake();
            ItemPrefabRT = TransformHelper.FindComponent<RectTransform>(this.transform, "Viewport/Content/Item");
            ItemPrefabRT.gameObject.SetActive(false);
            OffsetItem = 1;
            _dotToggleGroup = TransformHelper.FindComponent<ToggleGroup>(this.transform, "Group");
            _firstToggle = TransformHelper.FindComponent<Toggle>(_dotToggleGroup.transform, "Toggle");
            _firstToggle.onValueChanged.AddListener(OnToggleValueChanged);
            // Subscribes the dot update to its own drag-end event, so outside subscribers and the
            // dots receive the same index.
            OnEndDragAction += OnEndDragActionEvent;
        }

        private void Update()
        {
            AdaptSize();
            if (!_isDrag && !_stopMove)
            {
                _moveStartTime += Time.deltaTime;
                var t = _moveStartTime * Smooting;
                // Lerping from the current position with a growing t gives an ease-out. Mathf.Lerp
                // clamps t, so at t >= 1 the position equals the target exactly; with Smooting 4
                // this takes 0.25 s.
                ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _targethorizontal, t);
                if (t >= 1)
                    _stopMove = true;
            }
        }

        private void AdaptSize()
        {
            var viewportRect = ScrollRect.viewport.rect;
            // Runs every frame but acts only when the template differs from the viewport by more
            // than 0.1 in width or height. It then resizes the template, the visible items and the
            // pooled items alike before the base list's Reset and refresh calls.
            if (Math.Abs(ItemPrefabRT.rect.width - viewportRect.width) > 0.1 || Math.Abs(ItemPrefabRT.rect.height - viewportRect.height) > 0.1)
            {
                ItemPrefabRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewportRect.width);
                ItemPrefabRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, viewportRect.height);
                ShowingItems.ForEach(item =>
                {
                    var rt = item.GetComponent<RectTransform>();
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewportRect.width);
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, viewportRect.height);
                });
                foreach (var item in PoolItems)
                {
                    var rt = item.GetComponent<RectTransform>();
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, viewportRect.width);
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, viewportRect.height);
                }
                Reset();
                RefreshItemPosition(true);
                RefreshItemData();
            }
        }

        public override void SetDataList(List<NewFeatureData> list)
        {
            base.SetDataList(list);
            UpdatePosList();
            AdaptToggle();
        }

        /// <summary>
        /// 刷新成员的精确位置
        /// </summary>
        private void UpdatePosList()
        {
            _posList.Clear();
            var listCount = DataList.Count;
            // Positions are i / (n - 1): for 4 items they are 0, 1/3, 2/3 and 1. With one item the
            // divisor would be zero, so with fewer than two items the list is left empty.
            if (listCount > 1)
            {
                for (int i = 0; i < listCount; i++)
                {
                    _posList.Add((float)i / (listCount - 1));
                }
            }
        }

        // 刷新Toggle，尽量减少创建对象
        private void AdaptToggle()
        {
            var listCount = DataList.Count;
            // One item or none needs no page indicator, so the dot row is hidden.
            if (listCount <= 1)
            {
                _dotToggleGroup.gameObject.SetActive(false);
                return;
            }

            _dotToggleGroup.gameObject.SetActive(true);
            // Dots needed minus dots that exist; existing children are reused before any new ones
            // are created.
            var dValue = listCount - _dotToggleGroup.transform.childCount;
            // 如果>0 不够用，小于0 则多了
            if (dValue >= 0)
            {
                for (int i = 0; i < dValue; i++)
                {
                    // Clones copy the first toggle's state, so each is switched off before it
                    // joins the group, and each gets the same value-changed handler.
                    var newToggle = GameObject.Instantiate(_firstToggle);
                    newToggle.isOn = false;
                    newToggle.transform.SetParent(_dotToggleGroup.transform, false);
                    newToggle.onValueChanged.AddListener(OnToggleValueChanged);
                }
                // After the clones are added, childCount - dValue is the number of earlier
                // children, which are shown again in case a smaller list had hidden them. For 5
                // items and 3 dots, 2 are cloned and children 0 to 2 are activated.
                for (int i = 0; i < _dotToggleGroup.transform.childCount - dValue; i++)
                {
                    _dotToggleGroup.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            else
            {
                var total = _dotToggleGroup.transform.childCount;
                var absDValue = Math.Abs(dValue);
                // When there are too many dots, the last |dValue| are hidden and switched off and
                // the rest are shown. For 2 items and 5 dots, children 4, 3 and 2 are hidden and 0
                // and 1 are shown.
                for (int i = 0; i < absDValue; i++)
                {
                    var child = _dotToggleGroup.transform.GetChild(total - i - 1);
                    child.gameObject.SetActive(false);
                    child.GetComponent<Toggle>().isOn = false;
                }
                for (int i = 0; i < total - absDValue; i++)
                {
                    _dotToggleGroup.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            // Each new list starts its indicator on the first dot; when this turns that dot on,
            // OnToggleValueChanged also moves the list to index 0.
            _firstToggle.isOn = true;
        }

        private void OnToggleValueChanged(bool isOn)
        {
            // Only a toggle turning on moves the list, and the dot's sibling index is used as the
            // item index.
            if (isOn == false) return;
            var actives = _dotToggleGroup.ActiveToggles().ToArray();
            if (actives.Length == 0) return;
            MoveToIndex(actives[0].transform.GetSiblingIndex());
        }

        private void OnEndDragActionEvent(int index)
        {
            if (index >= _dotToggleGroup.transform.childCount) return;
            _dotToggleGroup.transform.GetChild(index).GetComponent<Toggle>().isOn = true;
        }

        #region Event

        public void OnBeginDrag(PointerEventData eventData)
        {
            // With no positions there is nothing to snap to, so the drag is ignored.
            if (_posList.Count == 0)
                return;
            _isDrag = true;
            _startDragHorizontal = ScrollRect.horizontalNormalizedPosition;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_posList.Count == 0)
                return;
            _isDrag = false;
            var horizontalNormalizedPosition = ScrollRect.horizontalNormalizedPosition;
            // The release point is extended by Sensitivity times the drag distance and clamped to
            // 0..1, then the nearest item position wins, with ties going to the lower index.
            // Starting at 0.2 and releasing at 0.4 with 4 items gives 0.46, which is closest to
            // 1/3, so the index is 1.
            horizontalNormalizedPosition += (horizontalNormalizedPosition - _startDragHorizontal) * Sensitivity;
            horizontalNormalizedPosition = horizontalNormalizedPosition < 1 ? horizontalNormalizedPosition : 1;
            horizontalNormalizedPosition = horizontalNormalizedPosition > 0 ? horizontalNormalizedPosition : 0;
            int index = 0;
            float offset = Mathf.Abs(_posList[index] - horizontalNormalizedPosition);
            for (int i = 1; i < _posList.Count; i++)
            {
                var curOffset = Mathf.Abs(_posList[i] - horizontalNormalizedPosition);
                if (curOffset < offset)
                {
                    index = i;
                    offset = curOffset;
                }
            }
            MoveToIndex(index);

            // Raised after the snap starts; the dot handler then turns on the same index, which
            // can call MoveToIndex again and restart the ease timer.
            OnEndDragAction?.Invoke(index);
        }

        #endregion

        #region 公共方法

        public float MoveToIndex(int index)
        {
            _moveStartTime = 0;
            _stopMove = false;
            // An index beyond the known positions targets 0; resetting the timer restarts the ease
            // from the current position.
            _targethorizontal = _posList.Count > index ? _posList[index] : 0;
            return _targethorizontal;
        }

        #endregion
    }
}
