/*
 * Shows a paged grid of emoji icons, forty per page, on a panel that can be placed beside another
 * UI element. Awake clones the icon prefab into the page slots and wires the page buttons.
 * ShowDialog gives every slot the shared emoji texture and opens page zero. ShowPage then sets
 * each slot's sub-rectangle and visibility from EmojiProxy lookups, and CloseDialog clears the
 * textures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.FlyingText3D;

namespace EmojiPanelComponent
{
    public class EmojiPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it is null before any panel has awoken and afterwards holds the last
        /// one that did.
        /// </summary>
        static EmojiPanel _instance;
        public static EmojiPanel Instance { get { return _instance; } }

        const int PageItemsCount = 40;

        /// <summary>
        /// Zero-based page on screen; only ShowPage changes it, and only for an in-range request.
        /// </summary>
        int _currentPage = 0;

        Button _btnPrevPage;
        Button _btnNextPage;
        RectTransform mrTf;

        /// <summary>
        /// Cloned slots in creation order; slot i on a page shows emoji pageIndex * 40 + i.
        /// </summary>
        List<RawImage> _icons = new List<RawImage>();

        void Awake()
        {
            _instance = this;
            mrTf = this.GetComponent<RectTransform>();

            // 翻页按钮
            _btnPrevPage = Utils.FindDeepChildComp<Button>(this.gameObject, "BtnPrev", true);
            _btnNextPage = Utils.FindDeepChildComp<Button>(this.gameObject, "BtnNext", true);

            _btnPrevPage.onClick.AddListener(OnPrevPage);
            _btnNextPage.onClick.AddListener(OnNextPage);

            // 表情图标容器，用IconPrefab复制出来
            var iconTransPrefab = Utils.FindDeepChild(gameObject, "IconPrefab", true);
            if (iconTransPrefab != null)
            {
                var iconPrefab = iconTransPrefab.gameObject;
                for (int i = 0; i < PageItemsCount; i++)
                {
                    var obj = GameObject.Instantiate<GameObject>(iconPrefab);
                    // Passing false keeps the prefab's local layout, so clones become siblings of
                    // the prefab.
                    obj.transform.SetParent(iconTransPrefab.parent, false);

                    _icons.Add(obj.GetComponent<RawImage>());
                    // obj is declared inside the loop, so each listener captures its own clone.
                    obj.GetComponent<Button>().onClick.AddListener(() => OnClickEmoji(obj));
                }
                Utils.SetActive(iconPrefab, false);
            }
        }

        public void ShowExportPanel(RectTransform anchorRectTrans)
        {
            Vector3[] worldCorners = new Vector3[4];
            anchorRectTrans.GetWorldCorners(worldCorners);

            // Index 2 of GetWorldCorners is the anchor's top-right corner; its screen point,
            // raised by the panel height, becomes the anchored position.
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(Camera.main, worldCorners[2]);
            screenPos.y += mrTf.sizeDelta.y;

            mrTf.anchoredPosition = screenPos;
            ShowDialog();
        }

        public void Hide()
        {
            mrTf.anchoredPosition = new Vector2(0, -70);
        }

        public void ShowDialog()
        {
            // All slots share one texture; ShowPage picks each slot's emoji through uvRect.
            var texture = ObjectPool<Texture2D>.Get(StringDefine.TEXTURE_EMOJI);
            for (int i = 0; i < _icons.Count; i++)
            {
                _icons[i].texture = texture;
            }

            // 显示第一页
            ShowPage(0);
        }

        public void CloseDialog()
        {
            for (int i = 0; i < _icons.Count; i++)
            {
                _icons[i].texture = null;
            }
        }

        void OnPrevPage()
        {
            ShowPage(_currentPage - 1);
        }

        void OnNextPage()
        {
            ShowPage(_currentPage + 1);
        }

        void ShowPage(int pageIndex)
        {
            // 总数
            int totalPage = EmojiProxy.EmojiCount() / PageItemsCount;
            // Rounds up: 95 emojis give 95 / 40 = 2 full pages plus remainder 15, so totalPage is
            // 3.
            if (EmojiProxy.EmojiCount() % PageItemsCount > 0)
            {
                totalPage++;
            }

            // Out-of-range requests are ignored, leaving page and buttons unchanged.
            if (pageIndex >= 0 && pageIndex < totalPage)
            {
                _currentPage = pageIndex;

                // 当前页面
                _btnPrevPage.interactable = (pageIndex > 0);
                _btnNextPage.interactable = (pageIndex + 1 < totalPage);

                // 显示表情图标
                int endIndex = (pageIndex + 1) * PageItemsCount;
                
                string name = null;
                Rect uvRect = default(Rect);
                int iData = 0;
                // Page 2 maps indices 80 to 119 onto slots 0 to 39; a slot whose lookup returns
                // false is hidden rather than left stale.
                for (int j = pageIndex * PageItemsCount; j < endIndex; j++)
                {
                    if (EmojiProxy.GetEmojiByIndex(j, ref name, ref uvRect))
                    {
                        _icons[iData].name = name;
                        _icons[iData].uvRect = uvRect;
                        Utils.SetActive(_icons[iData], true);
                    }
                    else
                    {
                        // 隐藏
                        Utils.SetActive(_icons[iData], false);
                    }
                    ++iData;
                }
            }
        }

        /// <summary>
        /// 点击表情按钮
        /// </summary>
        void OnClickEmoji(GameObject obj)
        {
            if (obj != null)
            {
                // Only logs the clone's name, which ShowPage set to the emoji's name.
                Debug.Log("Emoji:" + obj.name);
            }
        }
    }
}
