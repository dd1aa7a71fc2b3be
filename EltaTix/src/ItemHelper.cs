using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// Places and sizes a newly inserted item: off the items already at its place, and within the
    /// free screen space beside the page list.
    /// </summary>
    public static class ItemHelper
    {
        // How far a new item moves off an item at the same place (in page units)
        private static readonly Vector3 CascadeOffset = new Vector3(20f, -20f, 0f);

        /// <summary>
        /// Moves the item by CascadeOffset until no other item of the list is at its place.
        /// </summary>
        public static void AdaptionPosition(BaseInstance item, List<BaseInstance> items)
        {
            if (item?.Data == null || items == null)
            {
                return;
            }
            Vector3 position = item.Data.LocalPosition;
            bool moved = true;
            while (moved)
            {
                moved = false;
                foreach (BaseInstance other in items)
                {
                    if (other != item && other?.Data != null && other.Data.LocalPosition == position)
                    {
                        position += CascadeOffset;
                        moved = true;
                        break;
                    }
                }
            }
            item.Data.LocalPosition = position;
            if (item.Root != null)
            {
                item.Root.transform.localPosition = position;
            }
        }

        public static void AdaptionSize(BaseInstance item, Vector2 size, SceneTrack track, float maxRatio = 1f)
        {
            AdaptionSize(item, item?.Root, size, track, maxRatio);
        }

        /// <summary>
        /// Gives the item (and the target showing it) the size, scaled down to fit maxRatio of the
        /// free screen space. A zero size is left alone.
        /// </summary>
        public static void AdaptionSize(BaseInstance item, GameObject target, Vector2 size, SceneTrack track, float maxRatio = 1f)
        {
            if (item?.Data == null || size.x <= 0 || size.y <= 0)
            {
                return;
            }
            float maxWidth = PPTRatioController.Instance.GetHoriLimit() * maxRatio;
            float maxHeight = PPTRatioController.Instance.GetVerticalLimit() * maxRatio;
            float scale = Mathf.Min(1f, Mathf.Min(maxWidth / size.x, maxHeight / size.y));
            item.Data.Width = size.x * scale;
            item.Data.Height = size.y * scale;
            RectTransform rect = target != null ? target.GetComponent<RectTransform>() : null;
            if (rect != null)
            {
                rect.sizeDelta = new Vector2(item.Data.Width, item.Data.Height);
            }
        }

        public static void AdaptionSizeByPage(BaseInstance item, PageInstance page, Vector2 size, float maxRatio)
        {
            if (page != null)
            {
                AdaptionSize(item, size, null, maxRatio);
            }
        }
    }
}
