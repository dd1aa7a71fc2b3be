/*
 * A horizontally paging image carousel kept in step with a SceneThumbnailList child. When a drag
 * ends, the carousel snaps to the nearest page. MoveToIndex sets a target normalized position, and
 * Update eases the scroll toward it. After a period without user input, Update advances one page
 * at a fixed interval and wraps to the first page. Page changes from drags or autoplay go out
 * through OnEndDragAction, which the list itself forwards to the thumbnails, and a thumbnail
 * selection moves the carousel back. AdaptSize refits the viewport and items to the aspect ratio
 * of the first visible image.
 */
using System;
using System.Collections.Generic;
using SylaTec;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    public class SceneImageList : BaseLoopList<SceneImageItem, string>, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Extends a drag past where it ended by this fraction of its distance before the nearest
        /// page is chosen.
        /// </summary>
        public float Sensitivity = 0.3f;
        /// <summary>
        /// Multiplies the elapsed snap time to give the Lerp factor; at 4, a snap completes after
        /// 0.25 seconds.
        /// </summary>
        public float Smooting = 4f;

        private float _startDragHorizontal;
        private float _moveStartTime;
        /// <summary>
        /// Seconds without user interaction; autoplay starts once this reaches _noOperateDelta.
        /// </summary>
        private float _noOperateStartTime;
        private float _carouselStartTime;
        private int _index;
        /// <summary>
        /// Normalized horizontal scroll position of each page, evenly spaced from 0 to 1.
        /// </summary>
        private readonly List<float> _posList = new List<float>();
        private float _targethorizontal = 0;
        /// <summary>
        /// True when no snap animation is running.
        /// </summary>
        private bool _align = true;
        private bool _isDrag = false;
        /// <summary>
        /// Idle seconds before autoplay begins.
        /// </summary>
        private float _noOperateDelta = 5f;
        /// <summary>
        /// Seconds between automatic page steps once autoplay is running.
        /// </summary>
        private float _carouselDelta = 2f;

        private SceneThumbnailList _sceneThumbnailList;
        private RectTransform _rectTransform;
        /// <summary>
        /// Last texture size the layout was fitted to; zero forces AdaptSize to refit.
        /// </summary>
        private Vector2 _videoVector2;

        /// <summary>
        /// Carries the page index and its target normalized position.
        /// </summary>
        public event Action<int, float> OnEndDragAction;

        protected override void Awake()
        {
            base.Awake();
            _rectTransform = GetComponent<RectTransform>();
            ItemPrefabRT = transform.FindComponent<RectTransform>("Viewport/Content/Item");
            ItemPrefabRT.gameObject.SetActive(false);

            _sceneThumbnailList = transform.Find("Thumbnail").AddComponent<SceneThumbnailList>();

            // Clicking either thumbnail arrow here only restarts the idle countdown.
            transform.FindComponent<Button>("Thumbnail/LeftBtn", ResetCarousel);
            transform.FindComponent<Button>("Thumbnail/RightBtn", ResetCarousel);


            // 去掉滚动控制
            ScrollRect.scrollSensitivity = 0;
            // Items start out filling the whole list rect until AdaptSize refits them to an image.
            ItemPrefabRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rectTransform.rect.width);
            ItemPrefabRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _rectTransform.rect.height);

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _sceneThumbnailList.OnSelectedChangedAction += OnThumbnailSelectedChangeEvent;
            // The list subscribes to its own event so that drag and autoplay page changes reach
            // the thumbnails; both subscriptions are removed again in OnDisable.
            OnEndDragAction += OnDetailEndDrawEvent;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            _sceneThumbnailList.OnSelectedChangedAction -= OnThumbnailSelectedChangeEvent;
            OnEndDragAction -= OnDetailEndDrawEvent;
        }

        private void OnThumbnailSelectedChangeEvent(SceneThumbnailData data)
        {
            // Null selections are ignored. This move is not automatic, so changing to a different
            // page restarts the idle countdown.
            if (data != null) MoveToIndex(data.Index);
        }

        private void OnDetailEndDrawEvent(int index, float targethorizontal)
        {
            _sceneThumbnailList.SelectIndex(index, targethorizontal);
        }

        private void Update()
        {
            AdaptSize();
            // The Lerp starts from the current position each frame with a factor that grows over
            // time, so motion slows near the target. With Smooting 4, the factor is 0.4 after 0.1
            // s, and once it reaches 1 the position equals the target and snapping stops.
            if (!_isDrag && !_align)
            {
                _moveStartTime += Time.deltaTime;
                var s = _moveStartTime * Smooting;
                var hh = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _targethorizontal, s);
                ScrollRect.horizontalNormalizedPosition = Mathf.Clamp(hh, 0, 1);
                if (s >= 1)
                    _align = true;
            }

            // Idle time and autoplay advance only while no drag is in progress.
            if (!_isDrag)
            {
                if (_noOperateStartTime >= _noOperateDelta)
                {
                    _carouselStartTime += Time.deltaTime;
                    // ResetCarousel primes this timer at _carouselDelta, so the first automatic
                    // step happens as soon as the idle threshold is reached, and later steps
                    // follow every 2 seconds.
                    if (_carouselStartTime >= _carouselDelta)
                    {
                        _carouselStartTime = 0;
                        var next = _index + 1;
                        // Wraps around: with 3 pages, the step after index 2 goes to 0.
                        if (next >= DataList.Count)
                            next = 0;
                        // auto is true so that autoplay does not restart the idle countdown and
                        // keeps running.
                        var hh = MoveToIndex(next, true);
                        OnEndDragAction?.Invoke(next, hh);
                    }
                }
                else
                {
                    _noOperateStartTime += Time.deltaTime;
                }
            }
        }

        private void OnRectTransformDimensionsChange()
        {
            // Unity calls this when the rect size changes; clearing the stored size makes the next
            // AdaptSize refit.
            _videoVector2 = Vector2.zero;
        }

        /// <summary>
        /// Only the first visible item's texture is measured, and nothing happens until that
        /// texture is loaded and larger than 16x16.
        /// </summary>
        private void AdaptSize()
        {
            if (ShowingItems.Count > 0)
            {
                var textureSize = ShowingItems[0].GetTextureVector2();
                if (textureSize == Vector2.zero)
                    return;

                // A refit happens when no size is stored yet, or when the width/height ratios,
                // each rounded to two decimals, differ by more than 0.05.
                if (_videoVector2 == Vector2.zero ||
                    Math.Abs(Math.Round(textureSize.x / textureSize.y, 2) - Math.Round(_videoVector2.x / _videoVector2.y, 2)) > 0.05)
                {
                    _videoVector2 = textureSize;
                    var viewWidth = _rectTransform.rect.width;
                    var viewHeight = _rectTransform.rect.height;
                    var sx = viewWidth / _videoVector2.x;
                    var sy = viewHeight / _videoVector2.y;
                    float newWidth, newHeight;
                    // The smaller scale factor wins, so the image fits inside the view. For
                    // example, a 1000x500 view with a 1920x1080 texture gives sx 0.52 and sy 0.46,
                    // so the height is 500 and the width is about 889.
                    if (sx < sy)
                    {
                        newWidth = viewWidth;
                        newHeight = viewWidth * _videoVector2.y / _videoVector2.x;
                    }
                    else
                    {
                        newWidth = viewHeight * _videoVector2.x / _videoVector2.y;
                        newHeight = viewHeight;
                    }

                    ScrollRect.viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
                    ScrollRect.viewport.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);

                    ItemPrefabRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
                    ItemPrefabRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);

                    // Pooled items are resized as well as visible ones, so items reused later
                    // already have the new size.
                    ShowingItems.ForEach(item =>
                        {
                            var rectTransform = item.GetComponent<RectTransform>();
                            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
                            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
                        }
                    );
                    foreach (var item in PoolItems)
                    {
                        var rectTransform = item.GetComponent<RectTransform>();
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newHeight);
                    }

                    // After resizing, item positions and bound data are rebuilt from the new item
                    // size.
                    Reset();
                    RefreshItemPosition(true);
                    RefreshItemData();
                }
            }
        }

        public override void SetDataList(List<string> list)
        {
            base.SetDataList(list);
            UpdatePosList();
            _index = 0;
            // Starting the idle timer 2 seconds short of the threshold makes autoplay begin 3
            // seconds after a new list is set, not 5.
            _noOperateStartTime = _noOperateDelta - 2f;
            var thumbnailList = new List<SceneThumbnailData>();
            for (var i = 0; i < list.Count; i++)
            {
                thumbnailList.Add(new SceneThumbnailData { Icon = list[i], Index = i });
            }

            // The first thumbnail is marked selected to match the page index reset to 0.
            if (thumbnailList.Count > 0)
                thumbnailList[0].Selected = true;
            _sceneThumbnailList.SetDataList(thumbnailList);
        }

        private void UpdatePosList()
        {
            _posList.Clear();
            var count = DataList.Count;
            // With 0 or 1 entries the list stays empty, so drags are ignored. With 4 entries the
            // positions are 0, 1/3, 2/3 and 1.
            if (count > 1)
            {
                for (var i = 0; i < count; i++)
                {
                    _posList.Add((float)i / (count - 1));
                }
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_posList.Count == 0) return;
            _isDrag = true;
            _startDragHorizontal = ScrollRect.horizontalNormalizedPosition;
            // Starting a drag restarts the idle countdown.
            ResetCarousel();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_posList.Count == 0) return;
            _isDrag = false;


            var nowHorizontal = ScrollRect.horizontalNormalizedPosition;

            // The drag is extended by Sensitivity times its distance and then clamped to [0, 1].
            // For example, a drag from 0.2 to 0.3 becomes 0.33, which with 4 pages is nearest to
            // 1/3 and gives index 1.
            nowHorizontal += (nowHorizontal - _startDragHorizontal) * Sensitivity;

            nowHorizontal = nowHorizontal < 1 ? nowHorizontal : 1;
            nowHorizontal = nowHorizontal > 0 ? nowHorizontal : 0;

            var index = 0;
            var minDes = Mathf.Abs(_posList[index] - nowHorizontal);

            for (var i = 1; i < _posList.Count; i++)
            {
                var des = Mathf.Abs(_posList[i] - nowHorizontal);
                // The comparison is strict, so on a tie the lower index is kept.
                if (des < minDes)
                {
                    index = i;
                    minDes = des;
                }
            }

            var hh = MoveToIndex(index);
            OnEndDragAction?.Invoke(index, hh);
        }

        /// <summary>
        /// A user-driven move to a different page restarts the idle countdown, while an automatic
        /// move does not. The return value is the target position, which is 0 when the index has no
        /// entry in _posList.
        /// </summary>
        public float MoveToIndex(int index, bool auto = false)
        {
            if (!auto && _index != index)
            {
                ResetCarousel();
            }

            _index = index;
            // 从当前点移动到目标点
            _moveStartTime = 0;
            _align = false;
            _targethorizontal = _posList.Count > index ? _posList[index] : 0;
            return _targethorizontal;
        }

        /// <summary>
        /// Restarts the idle countdown and primes the step timer, so autoplay advances at once when
        /// the idle period ends.
        /// </summary>
        public void ResetCarousel()
        {
            _noOperateStartTime = 0;
            _carouselStartTime = _carouselDelta;
        }
    }
}
