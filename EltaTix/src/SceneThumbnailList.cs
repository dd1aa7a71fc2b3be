/*
 * Drives a horizontal scrolling list of scene thumbnails built on SelectedLoopList. It adds
 * page-sized scrolling from the left and right buttons, scrolls the selected item into view, and
 * applies fade-out materials to item graphics. Awake finds the buttons and the hidden page
 * template, measures the page step, and captures the template's custom materials. SetMasterial
 * aligns the _AlphaTex mask of those materials to the viewport and reruns on every window size
 * change while the list is enabled. Items coming into use receive the captured materials, and
 * RefreshItem centers a narrow content strip before reapplying the fade state.
 */
using SylaTec;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ND.PPT;
using PriviZo.Statistic;

namespace EltaTix
{
    public sealed class SceneThumbnailList : SelectedLoopList<SceneThumbnailItem, SceneThumbnailData>
    {
        /// <summary>
        /// Scroll step in pixels for one full page of cells. It uses the ItemSpacing in effect
        /// before the assignments below. Example: 200-wide cells, spacing 10 and a 500-wide
        /// viewport give ceil(500/210) = 3 cells, so the step is 630.
        /// </summary>
        private float _moveDistance;
        private Material _fadeoutTextMat = null;
        private Material _fadeoutImgMat = null;
        /// <summary>
        /// Tolerance in pixels that SetFadeout uses near the two ends of the content.
        /// </summary>
        private float _fadeoutWidth = 2f;

        protected override void Awake()
        {
            base.Awake();
            transform.FindComponent<Button>("LeftBtn", LeftBtnEvent);
            transform.FindComponent<Button>("RightBtn", RightBtnEvent);
            ItemPrefabRT = transform.FindComponent<RectTransform>("Viewport/Content/Page");
            // The template is hidden so it does not show as an item; its rect still supplies the
            // item width.
            ItemPrefabRT.gameObject.SetActive(false);
            float itemPrefabWidth = ItemPrefabRT.rect.width;
            int showCount = Mathf.CeilToInt(ScrollRect.viewport.rect.width / (itemPrefabWidth + ItemSpacing));
            
            _moveDistance = (ItemPrefabRT.rect.width + ItemSpacing) * showCount;

            ItemSpacing = 10;
            LeftPadding = 20;
            RightPadding = 20;
            
            SetMasterial();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each subscription is paired with a removal in OnDisable, so handlers are not doubled
            // across enable cycles.
            OnSelectedChangedAction += OnSelectedChangedActionEvent;

            WinWindow.OnWindowSizeChange += SetMasterial;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            OnSelectedChangedAction -= OnSelectedChangedActionEvent;

            WinWindow.OnWindowSizeChange -= SetMasterial;
        }
        
        private void LeftBtnEvent()
        {
            float viewportSize = ScrollRect.viewport.rect.width;
            float contentSize = ScrollRect.content.rect.width;
            // Converts the pixel step to normalized units by dividing by the scrollable range
            // (content width minus viewport width), then clamps at 0. Example: a step of 630 over
            // a range of 1260 moves position 0.75 to 0.25.
            float target = ScrollRect.horizontalNormalizedPosition - _moveDistance / (contentSize - viewportSize);
            ScrollRect.horizontalNormalizedPosition = Mathf.Max( target, 0);
            
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_Detail_Left]);
        }

        private void RightBtnEvent()
        {
            float viewportSize = ScrollRect.viewport.rect.width;
            float contentSize = ScrollRect.content.rect.width;
            float target = ScrollRect.horizontalNormalizedPosition + _moveDistance / (contentSize - viewportSize);
            // The same step to the right, clamped at 1.
            ScrollRect.horizontalNormalizedPosition = Mathf.Min( target, 1);

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenuBar_Themescene_Detail_Right]);
        }

        protected override void EnableItem(SceneThumbnailItem item)
        {
            base.EnableItem(item);
            RestoreMaterial(item);
        }

        private void SetMasterial()
        {
            // Includes inactive children, because the template itself is hidden.
            var maskableGraphic = ItemPrefabRT.GetComponentsInChildren<MaskableGraphic>(true);

            for (int i = 0; i < maskableGraphic.Length; i++)
            {
                // Graphics still on their default material are skipped. The last custom image
                // material and the last custom text material found are the ones kept.
                if (maskableGraphic[i].material == maskableGraphic[i].defaultMaterial)
                {
                    continue;
                }

                if (maskableGraphic[i] is Image || maskableGraphic[i] is RawImage)
                {
                    _fadeoutImgMat = maskableGraphic[i].material;
                }

                if (maskableGraphic[i] is Text)
                {
                    _fadeoutTextMat = maskableGraphic[i].material;
                }
            }

            RefreshMaterial(_fadeoutImgMat);
            RefreshMaterial(_fadeoutTextMat);
            SetFadeout();
        }

        private void RefreshMaterial(Material material)
        {
            if (material == null)
            {
                return;
            }
            
            var rectTransform = ScrollRect.viewport;
            // The mask is aligned to the viewport in world space. The scale is the inverse of
            // lossy scale and viewport size, and the offset is the negated viewport position
            // corrected for the pivot so it refers to the viewport center.
            material.DisableKeyword("_SCREEN_SPACE_UI");

            Vector2 s = new Vector2(1f / rectTransform.lossyScale.x, 1f / rectTransform.lossyScale.y);
            Vector2 c = new Vector2(-rectTransform.position.x, -rectTransform.position.y);
            float a = rectTransform.eulerAngles.z;

            if (rectTransform != null)
            {
                Rect r = rectTransform.rect;
                c += (Vector2)(rectTransform.right * (rectTransform.pivot.x - 0.5f) * r.width *
                     rectTransform.lossyScale.x +
                     rectTransform.up * (rectTransform.pivot.y - 0.5f) * r.height *
                     rectTransform.lossyScale.y);
                s.x /= r.width;
                s.y /= r.height;
            }

            Vector2 p = c;
            float sinTheta = Mathf.Sin(-a * Mathf.Deg2Rad);
            float cosTheta = Mathf.Cos(-a * Mathf.Deg2Rad);
            // The x offset is rotated by the viewport angle and shifted by 0.5; the y offset is
            // fixed at zero.
            c.x = (cosTheta * p.x - sinTheta * p.y) * s.x + .5f;
            c.y = 0;

            material.SetTextureOffset("_AlphaTex", c);
            material.SetTextureScale("_AlphaTex", s);
            // The shader receives the rotation in radians.
            material.SetFloat("_MaskRotation", a * Mathf.Deg2Rad);
        }

        private void RestoreMaterial(SceneThumbnailItem item)
        {
            var maskableGraphic = item.GetComponentsInChildren<MaskableGraphic>(true);
            for (int i = 0; i < maskableGraphic.Length; i++)
            {
                // Stops at the first graphic that already has a non-default material, leaving the
                // rest of that item's graphics as they are.
                if (maskableGraphic[i].material != maskableGraphic[i].defaultMaterial)
                {
                    return;
                }

                if (maskableGraphic[i] is Image || maskableGraphic[i] is RawImage)
                {
                    maskableGraphic[i].material = _fadeoutImgMat;
                }
                else if (maskableGraphic[i] is Text)
                {
                    maskableGraphic[i].material = _fadeoutTextMat;
                }
            }
        }

        private void SetFadeout()
        {
            float posx = ScrollRect.content.anchoredPosition.x;
            float posxEnd = -posx;
            float itemWidth = ItemPrefabRT.rect.width;
            float viewportWidth = ScrollRect.viewport.rect.width;
            float contentWidth = ScrollRect.content.rect.width;
            float xleft = contentWidth - viewportWidth;
            int dataCount = DataList?.Count ?? 0;

            // Two items are skipped. The first item is skipped while the content's x position is
            // between -_fadeoutWidth and one item width. The last item is skipped while scrolled
            // to within _fadeoutWidth of the right end. Every other showing item gets the fade
            // materials.
            for (int i = 0; i < ShowingItems.Count; i++)
            {
                var item = ShowingItems[i];
                int itemIndex = item.GetData().Index;
                if (itemIndex == 0 && posx >= -_fadeoutWidth && posx < ItemPrefabRT.rect.width
                    )
                {
                    continue;
                }

                if (!(itemIndex == dataCount - 1 &&
                    posxEnd >= xleft - _fadeoutWidth && posxEnd < Mathf.Abs(xleft) + itemWidth))
                {
                    RestoreMaterial(item);
                }
            }
        }

        protected override void RefreshItem()
        {
            base.RefreshItem();
            // When the content is narrower than the ScrollRect, the viewport's left edge moves in
            // by half the gap so that items appear centered; otherwise offsetMin resets to zero.
            // Example: an 800-wide rect and 500 of content give a left offset of 150.
            var leftWidth = ScrollRect.GetComponent<RectTransform>().rect.width - ScrollRect.content.rect.width;
            
            ScrollRect.viewport.offsetMin =
                leftWidth > 0 ? new Vector2(leftWidth / 2, ScrollRect.viewport.offsetMin.y) : Vector2.zero;
            
            SetFadeout();
        }

        private void OnSelectedChangedActionEvent(SceneThumbnailData data)
        {
            ThumbnailShowInViewport(data.Index);
        }

        private void ThumbnailShowInViewport(int index)
        {
            float viewportSize = ScrollRect.viewport.rect.width;
            float contentSize = ScrollRect.content.rect.width;
            float cellSize = ItemPrefabRT.rect.width;
            int dataIndex = index;

            float dataStart = (cellSize + ItemSpacing) * dataIndex;
            float dataEnd = dataStart + cellSize;

            // The visible window in content pixels, derived back from the normalized position.
            float viewStart = ScrollRect.horizontalNormalizedPosition * (contentSize - viewportSize);
            float viewEnd = viewStart + ScrollRect.viewport.rect.width;

            // Only an item that is partly outside the window causes a scroll, and that item is
            // then centered: its middle minus half the viewport, divided by the range, clamped to
            // 0..1.
            if (dataStart < viewStart || dataEnd > viewEnd)
            {
                dataStart += cellSize * 0.5f - ScrollRect.viewport.rect.width * 0.5f;
                float resultStart = dataStart / (contentSize - viewportSize);
                ScrollRect.horizontalNormalizedPosition = Mathf.Clamp01(resultStart);
            }
        }
        public void SelectIndex(int index,float horizontal)
        {
            // Sets the scroll position before selecting; index must be within DataList.
            ScrollRect.horizontalNormalizedPosition = horizontal;
            OnSelectedActionDataEvent(DataList[index]);
        }
    }
}
