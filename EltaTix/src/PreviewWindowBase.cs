using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Preview window: title, info, tag icons, a view area, prev/next/play/insert buttons, a
    /// loading panel and a page selector that shows the list PageItemCount items at a time (one
    /// clone of "PageSelector/Items/Item" per item; its "Downloaded" child marks finished
    /// downloads).
    /// </summary>
    public class PreviewWindowBase : PreviewBase
    {
        protected const int PageItemCount = 5;

        protected Text _titleText;
        protected Text _infoText;
        protected Text _insertText;
        protected Text _loadingText;
        protected Text likedBtnText;
        protected Button _prevBtn;
        protected Button _nextBtn;
        protected Button _PlayBtn;
        protected Button insertBtn;
        protected RectTransform _viewContent;
        protected RectTransform _loading;
        protected RectTransform _loadingIcon;
        protected RectTransform newIcon;
        protected RectTransform hotIcon;
        protected RectTransform essenceIcon;
        protected Vector2 viewContentRect;

        private RectTransform _pageSelector;
        private Button _leftScrollBtn;
        private Button _rightScrollBtn;
        private GameObject _itemTemplate;
        private List<GameObject> _itemObjs = new List<GameObject>();
        private int _pageIndex = 0;

        protected bool ShowPageSelector
        {
            get { return _pageSelector != null && _pageSelector.gameObject.activeSelf; }
            set
            {
                if (_pageSelector != null)
                {
                    _pageSelector.gameObject.SetActive(value);
                }
            }
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            _titleText = Find<Text>("Title");
            _infoText = Find<Text>("Info");
            _insertText = Find<Text>("BtnInsert/Text");
            _loadingText = Find<Text>("Loading/Text");
            likedBtnText = Find<Text>("BtnLiked/Text");
            _prevBtn = Find<Button>("BtnPrev");
            _nextBtn = Find<Button>("BtnNext");
            _PlayBtn = Find<Button>("BtnPlay");
            insertBtn = Find<Button>("BtnInsert");
            _viewContent = Find<RectTransform>("ViewContent");
            _loading = Find<RectTransform>("Loading");
            _loadingIcon = Find<RectTransform>("Loading/Icon");
            newIcon = Find<RectTransform>("Tags/New");
            hotIcon = Find<RectTransform>("Tags/Hot");
            essenceIcon = Find<RectTransform>("Tags/Essence");
            _pageSelector = Find<RectTransform>("PageSelector");
            _leftScrollBtn = Find<Button>("PageSelector/BtnLeft");
            _rightScrollBtn = Find<Button>("PageSelector/BtnRight");
            RectTransform template = Find<RectTransform>("PageSelector/Items/Item");
            if (template != null)
            {
                _itemTemplate = template.gameObject;
                _itemTemplate.SetActive(false);
            }
            if (_viewContent != null)
            {
                viewContentRect = _viewContent.rect.size;
            }

            AddClick(_prevBtn, OnPrevBtnClick);
            AddClick(_nextBtn, OnNextBtnClick);
            AddClick(insertBtn, OnInsertBtn);
            AddClick(_leftScrollBtn, OnLeftScrollBtnClick);
            AddClick(_rightScrollBtn, OnRightScrollBtnClick);
            AddClick(Find<Button>("BtnClose"), CloseSelf);
            if (_loading != null)
            {
                _loading.gameObject.SetActive(false);
            }
        }

        protected override void OnExit()
        {
            RemoveClick(_prevBtn, OnPrevBtnClick);
            RemoveClick(_nextBtn, OnNextBtnClick);
            RemoveClick(insertBtn, OnInsertBtn);
            RemoveClick(_leftScrollBtn, OnLeftScrollBtnClick);
            RemoveClick(_rightScrollBtn, OnRightScrollBtnClick);
            RemoveClick(Find<Button>("BtnClose"), CloseSelf);
            base.OnExit();
        }

        protected void SetContentBgColor(Color color)
        {
            Image bg = _viewContent != null ? _viewContent.GetComponent<Image>() : null;
            if (bg != null)
            {
                bg.color = color;
            }
        }

        protected override void SetNewItemEntities(List<ItemEntity> items, int selectedIndex)
        {
            for (int i = 0; i < _itemObjs.Count; i++)
            {
                Destroy(_itemObjs[i]);
            }
            _itemObjs.Clear();
            if (_itemTemplate != null && items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    int index = i;
                    GameObject obj = Instantiate(_itemTemplate, _itemTemplate.transform.parent, false);
                    Text title = obj.transform.Find("Title")?.GetComponent<Text>();
                    if (title != null)
                    {
                        title.text = items[i].title;
                    }
                    Transform downloaded = obj.transform.Find("Downloaded");
                    if (downloaded != null)
                    {
                        downloaded.gameObject.SetActive(items[i].status == PriviZo.Network.ContentManager.DownloadStatus.Complete);
                    }
                    obj.GetComponent<Button>()?.onClick.AddListener(() => OnSelectItem(index));
                    _itemObjs.Add(obj);
                }
            }
            _pageIndex = selectedIndex > 0 ? selectedIndex / PageItemCount : 0;
            RefreshPage();
            base.SetNewItemEntities(items, selectedIndex);
        }

        /// <summary>
        /// Shows the downloaded mark on the item of the identifier.
        /// </summary>
        protected void SetDownloadFinishIcon(string identifier)
        {
            for (int i = 0; i < _items.Count && i < _itemObjs.Count; i++)
            {
                if (_items[i].identifier == identifier)
                {
                    Transform downloaded = _itemObjs[i].transform.Find("Downloaded");
                    if (downloaded != null)
                    {
                        downloaded.gameObject.SetActive(true);
                    }
                }
            }
        }

        protected override void OnSelectItem(int index)
        {
            base.OnSelectItem(index);
            if (index / PageItemCount != _pageIndex)
            {
                _pageIndex = index / PageItemCount;
                RefreshPage();
            }
            if (_prevBtn != null)
            {
                _prevBtn.interactable = index > 0;
            }
            if (_nextBtn != null)
            {
                _nextBtn.interactable = index < _items.Count - 1;
            }
        }

        protected virtual void OnLeftScrollBtnClick()
        {
            if (_pageIndex > 0)
            {
                _pageIndex--;
                RefreshPage();
            }
        }

        protected virtual void OnRightScrollBtnClick()
        {
            if ((_pageIndex + 1) * PageItemCount < _itemObjs.Count)
            {
                _pageIndex++;
                RefreshPage();
            }
        }

        private void RefreshPage()
        {
            for (int i = 0; i < _itemObjs.Count; i++)
            {
                _itemObjs[i].SetActive(i / PageItemCount == _pageIndex);
            }
            if (_leftScrollBtn != null)
            {
                _leftScrollBtn.interactable = _pageIndex > 0;
            }
            if (_rightScrollBtn != null)
            {
                _rightScrollBtn.interactable = (_pageIndex + 1) * PageItemCount < _itemObjs.Count;
            }
        }

        private T Find<T>(string path) where T : Component
        {
            Transform child = transform.Find(path);
            return child != null ? child.GetComponent<T>() : null;
        }

        private static void AddClick(Button btn, UnityEngine.Events.UnityAction action)
        {
            if (btn != null)
            {
                btn.onClick.AddListener(action);
            }
        }

        private static void RemoveClick(Button btn, UnityEngine.Events.UnityAction action)
        {
            if (btn != null)
            {
                btn.onClick.RemoveListener(action);
            }
        }
    }
}
