/*
 * Runs a horizontal strip of page thumbnails and a centred "current / total" page label, and keeps
 * a pool of item objects so that only the pages in the viewport have active items. Awake wires the
 * buttons and the scroll listener, finds the hidden template item and the mask materials it
 * carries, and works out how many item slots the viewport spans. OnEnable and OnDisable subscribe
 * to file, page, snapshot and scene events, and OnDisable returns every shown item to the pool.
 * Scrolling, opening the panel and changes to the file or page count all lead to
 * RefreshViewportItems. That method turns the scroll position into a visible index range, recycles
 * items outside it, and places, binds and toggles the rest. Snapshot textures are routed back to
 * the shown item whose Index matches the page.
 */
using DG.Tweening;
using GalroRo;
using SylaTec;
using PriviZo.PPTPage;
using PriviZo.Snapshot;
using PriviZo.Statistic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EltaTix
{
    class PageThumbnaiPanel : MonoBehaviour
    {
        /// <summary>
        /// Hidden template item: GetItemFromPools clones it, and its width, y position and
        /// materials set the layout and masking of every clone.
        /// </summary>
        RectTransform _itemPrefabRT;
        RectTransform _thumbnailPanelRT;
        ScrollRect _scrollRect;
        RectTransform _thumbnailMainRT;
        RectTransform _indexRT;

        Button _upButton;
        Button _downButton;
        Button _leftButton;
        Button _rightButton;

        RectTransform rectTransText;
        Text _indexTxt;

        Tween _tween;
        /// <summary>
        /// Horizontal distance the left/right buttons scroll per click, in content units; Awake
        /// replaces this starting value with the width of the slots that fill one viewport.
        /// </summary>
        float _moveDistance = 641f;
        /// <summary>
        /// Gap between neighbouring items, so item i's left edge sits at i * (item width + spacing)
        /// in content coordinates.
        /// </summary>
        float _itemSpacing = 3f;
        /// <summary>
        /// Items move between these two lists through AddItemToPools and GetItemFromPools; shown
        /// items are active and pooled ones are inactive.
        /// </summary>
        List<PageThumbnailItem> _showingItems = new List<PageThumbnailItem>();
        List<PageThumbnailItem> _poolItems = new List<PageThumbnailItem>();

        /// <summary>
        /// Item slots the viewport spans, rounded up; OnScrollUpdate uses it to decide whether the
        /// left/right buttons can be pressed.
        /// </summary>
        int viewportWillShowItemCount = 0;

        /// <summary>
        /// Set when a file opens or switches, so the next RefreshViewportItems rebinds items even
        /// if they already hold the right index; cleared at the end of that refresh.
        /// </summary>
        bool _itemsDirty = false;

        //距离两端超过一定距离开始恢复材质
        float _fadeoutWidth = 2f;

        /// <summary>
        /// Mask materials taken from the template's graphics; RefreshMaterial aligns them to the
        /// viewport, and items at the strip's ends have them cleared and later restored.
        /// </summary>
        Material _fadeoutTextMat = null;
        Material _fadeoutImgMat = null;

        /// <summary>
        /// ToggleGroup on the content object; used to switch every thumbnail toggle off when
        /// playback reaches the tail page.
        /// </summary>
        ToggleGroup toggleGroup;

        /// <summary>
        /// Page count of the current file, or 0 when no file is open; every index clamp and size
        /// calculation below uses it.
        /// </summary>
        int ItemCount
        {
            get
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    return FileManager.Instance.CurrentFile.PageCount;
                }

                return 0;
            }
        }

        /// <summary>
        /// Finds children by fixed paths, so the panel hierarchy must contain ThumbnailMain (with
        /// LeftBtn, RightBtn and Viewport/Content/Page) and Index (with UpBtn, DownBtn and Text).
        /// The template must be found before the content size and slot count are computed.
        /// </summary>
        void Awake()
        {
            _thumbnailPanelRT = transform as RectTransform;
            _scrollRect = _thumbnailPanelRT.Find("ThumbnailMain").GetComponent<ScrollRect>();
            _scrollRect.onValueChanged.AddListener(OnScrollUpdate);
            toggleGroup = _scrollRect.transform.Find("Viewport/Content").GetComponent<ToggleGroup>();

            _thumbnailMainRT = _thumbnailPanelRT.Find("ThumbnailMain") as RectTransform;
            // The strip starts hidden, with only the Index row showing, until the Up button opens
            // it.
            _thumbnailMainRT.gameObject.SetActive(false);
            _indexRT = _thumbnailPanelRT.Find("Index") as RectTransform;
            // Zero anchors and pivot make anchoredPosition measure from the parent's bottom-left
            // corner, which FixScreenCenter depends on.
            _indexRT.anchorMin = Vector2.zero;
            _indexRT.anchorMax = Vector2.zero;
            _indexRT.pivot = Vector2.zero;

            _upButton = _thumbnailPanelRT.Find("Index/UpBtn").GetComponent<Button>();
            _upButton.onClick.AddListener(OnOpenPanel);
            _downButton = _thumbnailPanelRT.Find("Index/DownBtn").GetComponent<Button>();
            _downButton.onClick.AddListener(OnShrinkPanel);

            _leftButton = _thumbnailPanelRT.Find("ThumbnailMain/LeftBtn").GetComponent<Button>();
            _leftButton.onClick.AddListener(OnSwitchLeftPageThumb);

            _rightButton = _thumbnailPanelRT.Find("ThumbnailMain/RightBtn").GetComponent<Button>();
            _rightButton.onClick.AddListener(OnSwitchRightPageThumb);


            rectTransText = _thumbnailPanelRT.Find("Index/Text") as RectTransform;
            _indexTxt = rectTransText.GetComponent<Text>();
            rectTransText.anchorMin = Vector2.zero;
            rectTransText.anchorMax = Vector2.zero;
            rectTransText.pivot = Vector2.zero;

            _itemPrefabRT = _scrollRect.content.Find("Page") as RectTransform;
            _itemPrefabRT.gameObject.SetActive(false);

            // Scans the template, including inactive children: the last Image or RawImage with a
            // material supplies the image material, and the last Text with one supplies the text
            // material.
            var graphics = _itemPrefabRT.GetComponentsInChildren<MaskableGraphic>(true);
            for (int i = 0; i < graphics.Length; i++)
            {
                if (graphics[i].material == null)
                {
                    continue;
                }
                
                if (graphics[i] is Image || graphics[i] is RawImage)
                {
                    _fadeoutImgMat = graphics[i].material;
                }
                else if (graphics[i] is Text)
                {
                    _fadeoutTextMat = graphics[i].material;
                }
            }
            // Aligns both masks to the viewport's current placement; a null material is skipped.
            RefreshMaterial(_fadeoutImgMat);
            RefreshMaterial(_fadeoutTextMat);

            RefreshContentSize();

            // Example: viewport 640 wide, item 157 wide, spacing 3 gives 640 / 160 = 4 slots; a
            // width of 650 would round up to 5.
            viewportWillShowItemCount = Mathf.CeilToInt(_scrollRect.viewport.rect.width / (_itemPrefabRT.rect.width + _itemSpacing));
            // With the example above, 160 * 4 = 640, so one click moves the content by one full
            // viewport of slots.
            _moveDistance = (_itemPrefabRT.rect.width + _itemSpacing) * viewportWillShowItemCount;
            // Subscribed in Awake and removed in OnDestroy, unlike the events in OnEnable, so
            // tail-page notices arrive even while the panel is disabled.
            PlayControl.Instance.OnSwitchTailPage += OnSwitchTailPage;
        }

        void Start()
        {
            FixScreenCenter();
        }

        void OnDestroy()
        {
            PlayControl.Instance.OnSwitchTailPage -= OnSwitchTailPage;
        }

        void OnEnable()
        {
            // The handlers below are attached only while enabled; OnDisable detaches the same set.
            RefreshIndex();
            FileManager.Instance.OnSwitchPage += OnSwitchPage;
            FileManager.Instance.OnPageAdded += OnPageAdded;
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnFileOpenCompeleted += OnFileOpenCompeleted;
            SnapshotHelper.SnapshotPageRequest += SnapshotHelper_SnapshotPageRequest;
            SnapshotManager.Instance.OnSnapshotCompeleted += OnSnapshot;
            PPTSceneController.Instance.OnSceneLoadCompleted += OnPPTSceneLoadCompleted;

            // An active Down button means the panel is open, so visible items are rebuilt and
            // their snapshots requested again.
            if (_downButton != null)
            {
                if (_downButton.gameObject.activeSelf)
                {
                    RefreshViewportItems();
                    RefreshThumbPanel();
                }
            }
        }

        void OnDisable()
        {
            FileManager.Instance.OnSwitchPage -= OnSwitchPage;
            FileManager.Instance.OnPageAdded -= OnPageAdded;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnFileOpenCompeleted -= OnFileOpenCompeleted;
            SnapshotHelper.SnapshotPageRequest -= SnapshotHelper_SnapshotPageRequest;
            SnapshotManager.Instance.OnSnapshotCompeleted -= OnSnapshot;
            PPTSceneController.Instance.OnSceneLoadCompleted -= OnPPTSceneLoadCompleted;

            // Kill(true) completes the running slide first, so its OnComplete still runs and the
            // panel ends in its target state.
            _tween?.Kill(true);

            // AddItemToPools removes the item from _showingItems, so taking index 0 each pass
            // empties the list.
            while (_showingItems.Count > 0)
            {
                AddItemToPools(_showingItems[0]);
            }
        }

        
        /// <summary>
        /// Unity calls this when the panel's rect size changes, for example on a screen resize, so
        /// the label is re-centred.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            FixScreenCenter();
        }

        /// <summary>
        /// Centres the Index block on the screen width, then centres the text inside the block.
        /// Example: screen 1920 and block 200 give x = 860. Both steps truncate to whole pixels.
        /// </summary>
        private void FixScreenCenter()
        {
            int centerX = (Screen.width - (int)_indexRT.rect.width) / 2;
            int centerY = (int)_indexRT.anchoredPosition.y;
            _indexRT.anchoredPosition = new Vector2(centerX, centerY);

            // The block's width is rebuilt from its current contents before the text offset is
            // computed from it.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_indexRT);
            centerX = ((int)_indexRT.rect.width - (int)rectTransText.rect.width) / 2;
            centerY = (int)rectTransText.anchoredPosition.y;
            rectTransText.anchoredPosition = new Vector2(centerX, centerY);
        }

        void OnOpenPanel()
        {
            // Ignores clicks while a slide is still running, so the 113-unit offsets don't add up
            // into a wrong position.
            if (_tween != null && _tween.IsPlaying())
            {
                return;
            }

            _downButton.gameObject.SetActive(true);
            _upButton.gameObject.SetActive(false);
            _thumbnailMainRT.gameObject.SetActive(true);
            // Resets to the left end so ThumbnailShowInViewport can scroll from a known position
            // to the current page.
            _scrollRect.horizontalNormalizedPosition = 0;
            ThumbnailShowInViewport();
            RefreshViewportItems();
            RefreshMaterial(_fadeoutImgMat);
            RefreshMaterial(_fadeoutTextMat);
            // The slide moves the viewport in world space, and RefreshMaterial works from the
            // viewport's world position, so the masks are aligned again when the slide finishes.
            _tween = _thumbnailPanelRT.DOAnchorPos(_thumbnailPanelRT.anchoredPosition + new Vector2(0, 113), 0.25f).OnComplete(() =>
            {
                _tween = null;
                RefreshMaterial(_fadeoutImgMat);
                RefreshMaterial(_fadeoutTextMat);
            });

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_OpenPanel]);
        }

        void OnShrinkPanel()
        {
            if (_tween != null && _tween.IsPlaying())
            {
                return;
            }

            // The buttons swap at once, but the strip is hidden only after the slide down has
            // finished.
            _downButton.gameObject.SetActive(false);
            _upButton.gameObject.SetActive(true);
            _tween = _thumbnailPanelRT.DOAnchorPos(_thumbnailPanelRT.anchoredPosition - new Vector2(0, 113), 0.25f).OnComplete(() =>
            {
                _thumbnailMainRT.gameObject.SetActive(false);
                _tween = null;
            });

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_ShrinkPanel]);
        }

        void OnSwitchLeftPageThumb()
        {
            float viewWidth = _scrollRect.viewport.rect.width;
            float contentWidth = _scrollRect.content.rect.width;
            // Turns the pixel step into a normalized step. Example: content 3200, viewport 640, so
            // the range is 2560; a 640 step moves 0.25, and the result is clamped at 0.
            float newPos = _scrollRect.horizontalNormalizedPosition - _moveDistance / (contentWidth - viewWidth);
            _scrollRect.horizontalNormalizedPosition = Mathf.Max(newPos, 0);

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_SwitchPrevPage]);
        }

        void OnSwitchRightPageThumb()
        {
            float viewWidth = _scrollRect.viewport.rect.width;
            float contentWidth = _scrollRect.content.rect.width;
            // Same conversion as the left button, clamped at 1 for the right end.
            float newPos = _scrollRect.horizontalNormalizedPosition + _moveDistance / (contentWidth - viewWidth);
            _scrollRect.horizontalNormalizedPosition = Mathf.Min(newPos, 1);

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_SwitchNextPage]);
        }

        void OnToggleValueChange(PageThumbnailItem item)
        {
            // Switches page only when the clicked item isn't already current; the tail flag and
            // the play-over tip are cleared either way.
            if (item.Index != FileManager.Instance.CurrentFile.CurrentPageIndex)
            {
                PlayControl.Instance.SwitchPageImmediate(item.Index);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Play_SwitchPage]);
            }

            PlayControl.Instance.IsTailPage = false;
            DlgPlayMode dlgPlayMode = UIManager.Instance.GetExistDlg<DlgPlayMode>();
            if (dlgPlayMode != null)
            {
                dlgPlayMode.SetPlayOverTipVisiable(false);
            }
         
        }

        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            // Items still holding indices from the previous file would otherwise keep that file's
            // bindings, so the flag forces them to rebind; the refresh runs only while the panel
            // is open, when the Up button is hidden.
            _itemsDirty = true;
            if (!_upButton.gameObject.activeSelf)
            {
                RefreshViewportItems();
            }
            RefreshIndex();
            RefreshContentSize();
        }

        private void OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
            _itemsDirty = true;
            if (!_upButton.gameObject.activeSelf)
            {
                RefreshViewportItems();
            }
            RefreshIndex();
            RefreshContentSize();
        }

        void OnPageAdded(object sender, PageAddEventArgs e)
        {
            // No dirty flag here: existing items keep their bindings, and only newly visible
            // indices get bound.
            if (!_upButton.gameObject.activeSelf)
            {
                RefreshViewportItems();
            }
            RefreshIndex();
            RefreshContentSize();
        }

        void OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            // A negative current index leaves the label and the toggles as they are.
            if (e.CurrentIndex < 0)
            {
                return;
            }

            RefreshIndex();

            if (_thumbnailMainRT.gameObject.activeSelf)
            {
                for (int i = 0; i < _showingItems.Count; i++)
                {
                    // Only shown items are toggled here; pooled items get their toggle state when
                    // they are next bound.
                    _showingItems[i].Toggle(_showingItems[i].Index == e.CurrentIndex);
                }

                // Scrolls so that the new current page is inside the viewport.
                ThumbnailShowInViewport();
            }
        }

        void OnScrollUpdate(Vector2 position)
        {
            if (_thumbnailMainRT.gameObject.activeSelf)
            {
                RefreshViewportItems();
                // Each button is enabled only away from its end (with 0.001 tolerance) and only
                // when the page count reaches the number of viewport slots.
                _leftButton.interactable = (_scrollRect.horizontalNormalizedPosition > 0.001f && ItemCount >= viewportWillShowItemCount);
                _rightButton.interactable = (_scrollRect.horizontalNormalizedPosition < 0.999f && ItemCount >= viewportWillShowItemCount);
            }
        }

        /// <summary>
        /// ScrollRect内容移动之后，刷新显示项
        /// </summary>
        void RefreshViewportItems()
        {
            //所有item移除视野时，滚动条归到最右边
            if (_showingItems.Count > ItemCount)
            {
                // When more items are shown than there are pages, for example after switching to a
                // shorter file, the strip jumps to its right end before the range is recomputed.
                _scrollRect.horizontalNormalizedPosition = 1;
            }

            //保留在视野中显示的item
            while (_showingItems.Count > ItemCount)
            {
                // Returns items from the end of the list until the shown count no longer exceeds
                // the page count.
                AddItemToPools(_showingItems[_showingItems.Count - 1]);
            }

            //获得当前视野起始点x
            float viewWidth = _scrollRect.viewport.rect.width;        //视野区宽度
            float horizontalRange = _scrollRect.content.rect.width;   //内容区宽度
            var range = horizontalRange - viewWidth;
            // The scroll offset in pixels; when the content is narrower than the viewport the
            // range counts as 0, so the view starts at 0. Example: position 0.5 with a range of
            // 2560 gives startX 1280.
            float startX = _scrollRect.horizontalNormalizedPosition * (horizontalRange<viewWidth?0:range);
            float endX = startX + _scrollRect.viewport.rect.width;

            float itemWidth = _itemPrefabRT.rect.width;
            //获得当前视野区域内item的索引
            int leftIndex = Mathf.FloorToInt(startX / (itemWidth + _itemSpacing));
            // Example: startX 1280 and endX 1920 with a 160 slot give indices 8 to 12, where index
            // 12 may be only partly visible.
            int rightIndex = Mathf.FloorToInt(endX / (itemWidth + _itemSpacing));

            if (leftIndex < 0)
            {
                leftIndex = 0;
            }
            else if (ItemCount > 0 && leftIndex + 1 >= ItemCount)
            {
                // With pages present, an index at or past the last page is clamped to ItemCount -
                // 1, and negative indices go to 0.
                leftIndex = ItemCount - 1;
            }

            if (rightIndex < 0)
            {
                rightIndex = 0;
            }
            else if (ItemCount > 0 && rightIndex + 1 >= ItemCount)
            {
                rightIndex = ItemCount - 1;
            }

            //移除位置不在当前视野的item
            for (int i = _showingItems.Count - 1; i >= 0; i--)
            {
                // Walks backwards because AddItemToPools removes entries from this list.
                if (_showingItems[i].Index < leftIndex || _showingItems[i].Index > rightIndex)
                {
                    AddItemToPools(_showingItems[i]);
                }
            }

            // Sorted so the walk below pairs the shown items, in ascending index order, with slots
            // from leftIndex upward.
            _showingItems.Sort((x, y) => x.Index.CompareTo(y.Index));
            // The content's anchored x is 0 at the left end and becomes negative when scrolled
            // right; minPosX is the same offset as a positive value.
            var posX = _scrollRect.content.anchoredPosition.x;
            var minPosX = -posX;
            int curIndex = 0;

            for (int i = leftIndex; i <= rightIndex; i++)
            {
                PageThumbnailItem item;
                // Existing shown items are reused in order first; extra slots take items from the
                // pool, which also adds them to _showingItems.
                if (curIndex < _showingItems.Count)
                {
                    item = _showingItems[curIndex];
                }
                else
                {
                    item = GetItemFromPools();
                }

                // Position, data, toggle state and listeners are rebuilt when the item now
                // stands for a different page or the items were marked stale; otherwise an item
                // already on its index keeps its current state.
                if (item.Index != i || _itemsDirty)
                {
                    float x = (itemWidth + _itemSpacing) * i;   //单个item的右上角点为锚点
                    (item.transform as RectTransform).anchoredPosition = new Vector2(x, _itemPrefabRT.anchoredPosition.y);
                    item.name = i.ToString();
                    item.SetData(i);

                    // Clearing first stops a reused item from collecting several
                    // OnToggleValueChange handlers.
                    item.onCheckToggle.RemoveAllListeners();
                    // On the tail page no thumbnail is selected; with no file open the item is
                    // toggled on.
                    if(PlayControl.Instance.IsTailPage)
                    {
                        item.Toggle(false);
                    }
                    else
                    {
                        if (FileManager.Instance.CurrentFile!=null)
                        {
                            item.Toggle(i == FileManager.Instance.CurrentFile.CurrentPageIndex);
                        }
                        else
                        {
                            item.Toggle(true);
                        }
                    }
                    item.onCheckToggle.AddListener(OnToggleValueChange);
                }

                // The first item, while the content sits at the left end (offset from -2 up to one
                // item width), loses its mask material and draws with the default material.
                if (i == 0 && posX >= -_fadeoutWidth && posX < itemWidth)
                {
                    var graphics = item.GetComponentsInChildren<MaskableGraphic>(true);
                    Array.ForEach(graphics, x => x.material = null);
                }
                else if (i + 1 == ItemCount && minPosX >= range - _fadeoutWidth && minPosX < Mathf.Abs(range) + itemWidth)
                {
                    var graphics = item.GetComponentsInChildren<MaskableGraphic>(true);
                    Array.ForEach(graphics, x => x.material = null);
                }
                else
                {
                    // Every other visible item gets its mask material back if it had been cleared.
                    RestoreMaterial(item);
                }
                curIndex++;
            }
            _itemsDirty = false;
        }

        /// <summary>
        /// Stops at the first graphic whose material differs from its default and leaves the item
        /// as it is; only items whose graphics all use the default material get the image and text
        /// mask materials back.
        /// </summary>
        void RestoreMaterial(PageThumbnailItem item)
        {
            //没有经过边界处理过，就不需要恢复材质
            var graphics = item.GetComponentsInChildren<MaskableGraphic>(true);
            for (int i = 0; i < graphics.Length; i++)
            {
                if (graphics[i].material != graphics[i].defaultMaterial)
                {
                    return;
                }
                if (graphics[i] is Image || graphics[i] is RawImage)
                {
                    graphics[i].material = _fadeoutImgMat;
                }
                else if (graphics[i] is Text)
                {
                    graphics[i].material = _fadeoutTextMat;
                }
            }
        }

        void AddItemToPools(PageThumbnailItem item)
        {
            if (item != null)
            {
                // The item keeps its parent and only becomes inactive, so GetItemFromPools can
                // reuse it without creating it again.
                item.gameObject.SetActive(false);
                _poolItems.Add(item);
                if (_showingItems.Contains(item))
                {
                    _showingItems.Remove(item);
                }
            }
        }

        PageThumbnailItem GetItemFromPools()
        {
            PageThumbnailItem item;
            if (_poolItems.Count == 0)
            {
                // With an empty pool the template is cloned under the content; the clone inherits
                // the template's inactive state until SetActive below, and PageThumbnailItem is
                // added at runtime.
                var go = Instantiate<RectTransform>(_itemPrefabRT);
                go.SetParent(_scrollRect.content, false);
                item = go.AddComponent<PageThumbnailItem>();
            }
            else
            {
                // Reuses the oldest pooled item and restores its mask, which may have been cleared
                // while it stood at an end of the strip.
                item = _poolItems[0];
                _poolItems.RemoveAt(0);
                RestoreMaterial(item);
            }
            item.gameObject.SetActive(true);

            // The caller does not add the item to the shown list itself; it is already appended
            // here.
            _showingItems.Add(item);
            return item;
        }

        /// <summary>
        /// Scrolls only when the current page's item reaches outside the viewport, and then centres
        /// it.
        /// </summary>
        void ThumbnailShowInViewport()
        {
            float viewWidth = _scrollRect.viewport.rect.width;      //视野宽
            float contentWidth = _scrollRect.content.rect.width;    //内容宽 
            float pageItemWidth = _itemPrefabRT.rect.width;

            int index = 0;
            if(FileManager.Instance.CurrentFile!=null)
            {
                index = FileManager.Instance.CurrentFile.CurrentPageIndex;
            }

            //当前页index的item的左上角到又下角的横向长度
            float startX = (pageItemWidth + _itemSpacing) * index;
            float endX = startX + pageItemWidth;

            //当前视野区域的起始和结束点
            float left = _scrollRect.horizontalNormalizedPosition * (contentWidth - viewWidth);
            float right = left + _scrollRect.viewport.rect.width;

            //将index的item的左右点集中在视野中间
            if (startX < left || endX > right)
            {
                // Example: index 10, item 157, slot 160 gives 1600 to 1757, outside a 0 to 640
                // view; 1600 + 78.5 - 320 = 1358.5, divided by a range of 2560 gives about 0.53.
                startX += pageItemWidth * 0.5f - _scrollRect.viewport.rect.width * 0.5f;
                float pos = startX / (contentWidth - viewWidth);
                _scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(pos);
            }
        }
        //刷新页数索引
        void RefreshIndex()
        {
            int index = 0;
            if(FileManager.Instance.CurrentFile!=null)
            {
                index = FileManager.Instance.CurrentFile.CurrentPageIndex + 1;
            }
            // The label shows the current page counted from 1, or 0 when no file is open, followed
            // by the page count in grey.
            _indexTxt.text = string.Format("{0}<color=#a0a0a0>/{1}</color>", index, ItemCount);
            // The text's width is rebuilt before FixScreenCenter uses it.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransText);
            FixScreenCenter();
        }

        // 刷新屏蔽的材质
        void RefreshMaterial(Material material)
        {
            if (material == null)
            {
                return;
            }

            // Works out an offset and a scale for the _AlphaTex texture from the viewport's world
            // position, pivot, size, lossy scale and z rotation, and switches off the
            // _SCREEN_SPACE_UI keyword.
            RectTransform viewport = _scrollRect.viewport;

            material.DisableKeyword("_SCREEN_SPACE_UI");
            // Example: lossy scale 1 and a 640 x 200 rect give a scaler of (1/640, 1/200) after
            // the division below.
            Vector2 scaler = new Vector2(1f / viewport.lossyScale.x, 1f / viewport.lossyScale.y);
            Vector3 tPos = viewport.position;
            Vector2 uiOffset = new Vector2(-tPos.x, -tPos.y);

            float rotation = viewport.eulerAngles.z;

            if (viewport != null)
            {
                Rect rect = viewport.rect;
                uiOffset += (Vector2)(viewport.right * (viewport.pivot.x - 0.5f) * rect.width * viewport.lossyScale.x +
                    viewport.up * (viewport.pivot.y - 0.5f) * rect.height * viewport.lossyScale.y);
                scaler.x /= rect.width;
                scaler.y /= rect.height;
            }

            var ruv = uiOffset;
            float cz = Mathf.Sin(-rotation * Mathf.Deg2Rad);
            float sz = Mathf.Cos(-rotation * Mathf.Deg2Rad);
            // With no rotation this is offset * scaler + 0.5, so a world point at the viewport's
            // centre maps to 0.5 on both axes.
            uiOffset.x = (sz * ruv.x - cz * ruv.y) * scaler.x + 0.5f;
            uiOffset.y = (cz * ruv.x + sz * ruv.y) * scaler.y + 0.5f;

            material.SetTextureOffset("_AlphaTex", uiOffset);
            material.SetTextureScale("_AlphaTex", scaler);
            material.SetFloat("_MaskRotation", rotation * Mathf.Deg2Rad);
        }

        /// <summary>
        /// Rotates a point by Euler angles, in Unity's order for Quaternion.Euler.
        /// </summary>
        Vector3 RotateVector(Vector3 point, Vector3 angles)
        {
            return Quaternion.Euler(angles) * point;
        }

        /// <summary>
        /// Passes a snapshot request on only when the page has a shown item; the request is
        /// immediate, delayed by DelayTime, or normal.
        /// </summary>
        private void SnapshotHelper_SnapshotPageRequest(object sender, SnapshotPageRequestEventArgs e)
        {
            int index = -1;
            if (FileManager.Instance.CurrentFile != null)
            {
                index = FileManager.Instance.GetPageIndex(FileManager.Instance.CurrentFile, e.Page);
            }

            if (index >= 0)
            {
                for (int i = 0; i < _showingItems.Count; i++)
                {
                    if (_showingItems[i].Index == index)
                    {
                        if (!e.IsImmediately)
                        {
                            if (e.DelayTime > 0)
                            {
                                SnapshotHandler.SnapshotPageDelay(e.Page, e.DelayTime);
                            }
                            else
                            {
                                SnapshotHandler.SnapshotPage(e.Page);
                            }
                        }
                        else
                        {
                            SnapshotHandler.SnapshotPageImmediately(e.Page);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches the snapshot target to a page of the current file and puts the texture on the
        /// first shown item with that index; snapshots of pages with no shown item are dropped.
        /// </summary>
        private void OnSnapshot(object sender, SnapshotEventArgs e)
        {
            if (e.Target != null)
            {
                var page = GetPageByObject(e.Target);
                if (page != null && FileManager.Instance.CurrentFile != null)
                {
                    int index = FileManager.Instance.CurrentFile.GetPageIndex(page);
                    for (int i = 0; i < _showingItems.Count; i++)
                    {
                        if (_showingItems[i].Index == index)
                        {
                            _showingItems[i].SetThumb(e.Texture);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search over the current file's pages for the one whose Root is the given
        /// GameObject; returns null for non-GameObjects or when no page matches.
        /// </summary>
        private PageInstance GetPageByObject(object obj)
        {
            GameObject objGo = obj as GameObject;
            if (objGo != null)
            {
                int count = 0;
                if (FileManager.Instance.CurrentFile != null)
                {
                    count = FileManager.Instance.CurrentFile.PageCount;
                }
                for (int i = 0; i < count; i++)
                {
                    if (FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i).Root == objGo)
                    {
                        return FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// After a scene load, every shown page is snapshotted again, whatever the load result.
        /// </summary>
        private void OnPPTSceneLoadCompleted(string name, bool isSuccess)
        {
            RefreshThumbPanel();
        }

        void RefreshThumbPanel()
        {
            // Requests a new snapshot for the page of every shown item; OnSnapshot delivers the
            // textures.
            if (FileManager.Instance.CurrentFile != null)
            {
                if (_showingItems != null)
                {
                    for (int i = 0; i < _showingItems.Count; i++)
                    {
                        var page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, _showingItems[i].Index);
                        SnapshotHelper.SnapshotPage(page);
                    }
                }
            }
        }


        /// <summary>
        /// Reaching the tail page clears all thumbnail toggles, which matches the unselected state
        /// RefreshViewportItems gives items while IsTailPage is set.
        /// </summary>
        void OnSwitchTailPage(object sender, EventArgs e)
        {
            //尾页时将缩图的toggle关掉
            toggleGroup.SetAllTogglesOff();
        }

        private void RefreshContentSize()
        {
            // n items with n - 1 gaps: 20 pages of 157 with spacing 3 give 3140 + 57 = 3197; with
            // 0 pages the width is 0.
            float contentSum = ItemCount * _itemPrefabRT.rect.width +Mathf.Max(ItemCount-1,0)*_itemSpacing;
            _scrollRect.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, contentSum);
        }
    }
}
