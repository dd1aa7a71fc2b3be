/*
 * Page list for the current file, with one PageViewItem per page inside a scroll view. The
 * selected page is highlighted, and tapping a row switches FileManager's current page. Thumbnails
 * load only for rows in view, because RefreshItemsVisible recomputes the visible index range on
 * every scroll. The list follows FileManager events for added pages and opened or closed files,
 * and it filters snapshot requests so only visible or already textured pages render. Back, the
 * return key and Play all leave through CloseSelf, which also pops the view from DlgMain's
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriviZo.Snapshot;
using UnityEngine;
using UnityEngine.UI;
using PriviZo.PPTPage;
using SylaTec;
using GalroRo;

namespace ValsaRo
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgfilepageview.ab", Single = false)]
    class DlgFilePageView : DlgBase, IReturn
    {
        private Text _txtTitle;
        private ScrollRect _scrollRect;
        private GameObject _itemPrefab;
        private List<PageViewItem> _items = new List<PageViewItem>();
        /// <summary>
        /// Index of the highlighted page, taken from the current file in OnEnter and changed by
        /// OnSwitchPage.
        /// </summary>
        private int _selectPageIndex;
        private float _itemHeight;
        private VerticalLayoutGroup _vertLayoutGroup;

        protected override void OnEnter()
        {
            base.OnEnter();
            Transform root = transform;
            _txtTitle = root.Find("TopPanel/TitleText").GetComponent<Text>();
            root.Find("TopPanel/BackBtn").GetComponent<Button>().onClick.AddListener(OnBack);
            root.Find("TopPanel/PlayBtn").GetComponent<Button>().onClick.AddListener(OnPlay);

            _scrollRect = root.Find("Scroll View").GetComponent<ScrollRect>();
            _scrollRect.onValueChanged.AddListener(OnScrollUpdate);
            _vertLayoutGroup = _scrollRect.content.GetComponent<VerticalLayoutGroup>();
            _itemPrefab = root.Find("Scroll View/Viewport/Content/Item").gameObject;
            // The template's preferred height plus the layout spacing is the row stride in
            // RefreshItemsVisible, so all rows are treated as equally tall.
            _itemHeight = _itemPrefab.GetComponent<LayoutElement>().preferredHeight;
            // Hidden so the template itself never shows as a row; each clone is activated
            // explicitly.
            _itemPrefab.SetActive(false);

            FileManager.Instance.OnPageAdded += OnPageAdded;
            FileManager.Instance.OnFileOpenCompeleted += OnFileOpenCompeleted;
            FileManager.Instance.OnFileCloseCompeleted += OnFileCloseCompeleted;
            // Each snapshot request raised by SnapshotHelper reaches OnSnapshotPageRequest, which
            // decides whether the page is rendered.
            SnapshotHelper.SnapshotPageRequest += OnSnapshotPageRequest;

            if (FileManager.Instance.CurrentFile != null)
            {
                _selectPageIndex = FileManager.Instance.CurrentFile.CurrentPageIndex;
            }

            // _selectPageIndex must be set before this call so each new row is highlighted
            // correctly.
            ShowPanel();

            RegisterReturn();
        }

        protected override void OnExit()
        {
            base.OnExit();
            SnapshotHelper.SnapshotPageRequest -= OnSnapshotPageRequest;
            FileManager.Instance.OnPageAdded -= OnPageAdded;
            FileManager.Instance.OnFileOpenCompeleted -= OnFileOpenCompeleted;
            FileManager.Instance.OnFileCloseCompeleted -= OnFileCloseCompeleted;
            AssetUnloadHelper.UnloadUnusedAssets();

            UnregisterReturn();
        }

        /// <summary>
        /// Builds one row per page and requests a snapshot of each page. A request handled at once
        /// finds its row not yet marked visible, so it renders only if the page already has a
        /// cached texture. With no current file, only the title step runs, and it changes nothing.
        /// </summary>
        private void ShowPanel()
        {
            RefreshTitle();
            if (FileManager.Instance.CurrentFile != null)
            {
                int pageCount = FileManager.Instance.CurrentFile.PageCount;

                for (int i = 0; i < pageCount; i++)
                {
                    GameObject itemObj = Instantiate(_itemPrefab);
                    itemObj.SetActive(true);
                    // Passing false keeps the template's local layout values instead of
                    // compensating for the parent's transform.
                    itemObj.transform.SetParent(_scrollRect.content, false);
                    // The clone is already active, so AddComponent runs PageViewItem.Awake at
                    // once, and SetData can write its label on the next lines.
                    PageViewItem item = itemObj.AddComponent<PageViewItem>();
                    item.onClick.AddListener(OnSwitchPage);
                    item.SetData(i, pageCount);
                    item.Hightlight(_selectPageIndex);
                    _items.Add(item);

                    SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.GetPage(i));
                }

                RefreshItemsVisible();
            }
        }

        public void RefreshTitle()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                _txtTitle.text = FileManager.Instance.CurrentFile.FileName;
            }
        }

        private void OnBack()
        {
            CloseSelf();
        }

        private void OnPlay()
        {
            if (FileManager.Instance.CurrentFile == null)
            {
                LogHelper.Log("Can't enter play state, becasue not find file.",LogHelper.LogType.Error);
                return;
            }

            // Play always starts from page 0, whatever row is highlighted.
            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, 0);
            CloseSelf();
            PPTStateManager.Instance.Transite(FSMStateEnum.Play);
        }

        /// <summary>
        /// Tapping the row that is already highlighted does nothing.
        /// </summary>
        private void OnSwitchPage(int pageIndex)
        {
            // 主逻辑
            if (_selectPageIndex != pageIndex)
            {
                _selectPageIndex = pageIndex;
                _items.ForEach(x => x.Hightlight(pageIndex));
                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, pageIndex);
            }
        }

        /// <summary>
        /// Removing the view from DlgMain first lets DlgMain reopen the view beneath it in its
        /// stack. With no DlgMain open, only the close happens.
        /// </summary>
        private void CloseSelf()
        {
            var dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            dlgMain?.RemoveDlgFromMainContainer(this);

            UIManager.Instance.Close(this);
        }

        private void OnScrollUpdate(Vector2 position)
        {
            RefreshItemsVisible();
        }

        /// <summary>
        /// Finds which row indices fall inside the viewport. verticalNormalizedPosition is 1 at the
        /// top, so scrollTop is how far the content has scrolled, or 0 when the content is shorter
        /// than the viewport. Example: viewport 800, content 2000, row 180 plus spacing 20 gives a
        /// stride of 200; at position 0.5, scrollTop = 0.5 × 1200 = 600 and scrollBottom = 1400, so
        /// rows 3 to 7 are visible.
        /// </summary>
        private void RefreshItemsVisible()
        {
            if (FileManager.Instance.CurrentFile == null)
                return;

            float viewHeight = _scrollRect.viewport.rect.height;
            float contentHeight = _scrollRect.content.rect.height;
            float scrollHeight = contentHeight - viewHeight;
            float scrollTop = (1.0f - _scrollRect.verticalNormalizedPosition) * (contentHeight < viewHeight ? 0.0f:scrollHeight);
            float scrollBottom = scrollTop + viewHeight;

            int topItemIndex = Mathf.FloorToInt(scrollTop / (_itemHeight + _vertLayoutGroup.spacing));
            int bottomItemIndex = Mathf.FloorToInt(scrollBottom / (_itemHeight + _vertLayoutGroup.spacing));

            // Clamps both indices into 0..PageCount-1. With zero pages, only the lower bound
            // applies.
            if (topItemIndex < 0)
            {
                topItemIndex = 0;
            }
            else if (topItemIndex >= FileManager.Instance.CurrentFile.PageCount && FileManager.Instance.CurrentFile.PageCount > 0)
            {
                topItemIndex = FileManager.Instance.CurrentFile.PageCount - 1;
            }

            if (bottomItemIndex < 0)
            {
                bottomItemIndex = 0;
            }
            else if (bottomItemIndex >= FileManager.Instance.CurrentFile.PageCount && FileManager.Instance.CurrentFile.PageCount > 0)
            {
                bottomItemIndex = FileManager.Instance.CurrentFile.PageCount - 1;
            }

            // Rows whose visibility is unchanged return early inside OnVisible.
            _items.ForEach(x => x.OnVisible(x.Index >= topItemIndex && x.Index <= bottomItemIndex));
        }

        /// <summary>
        /// Renders a requested page only if its row is visible or PageTextureManager already holds
        /// a texture for it; otherwise the request is dropped. IsImmediately takes priority over
        /// DelayTime, and a DelayTime of zero or less renders without delay.
        /// </summary>
        private void OnSnapshotPageRequest(object sender, SnapshotPageRequestEventArgs e)
        {
            if (e.Page != null && e.Page.Root != null)
            {
                bool pageVisible = false;
                int pageIndex = FileManager.Instance.CurrentFile.GetPageIndex(e.Page);
                for (int i = 0; i < _items.Count; i++)
                {
                    if (pageIndex == _items[i].Index)
                    {
                        // A matching but hidden row ends the search with pageVisible still false.
                        if (!_items[i].IsVisible)
                        {
                            break;
                        }

                        pageVisible = true;
                        break;
                    }
                }

                // 滚动到而未渲染
                if (!pageVisible)
                {
                    pageVisible = PageTextureManager.Instance.GetPageTexture(e.Page) != null;
                }

                if (pageVisible)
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

        /// <summary>
        /// Only pages added to the current file are handled. New rows are appended, then every row
        /// is renumbered against the new page count and highlighted again, because SetData builds
        /// the n/total label. Exceptions are logged and not passed back to the event raiser.
        /// </summary>
        private void OnPageAdded(object sender, PageAddEventArgs e)
        {
            try
            {
                if (FileManager.Instance.CurrentFile != null && e.File == FileManager.Instance.CurrentFile)
                {
                    // create newer items
                    if (e.Pages != null)
                    {
                        for (int i = 0; i < e.Pages.Count; i++)
                        {
                            GameObject itemObj = Instantiate(_itemPrefab);
                            itemObj.SetActive(true);
                            itemObj.transform.SetParent(_scrollRect.content, false);
                            PageViewItem item = itemObj.AddComponent<PageViewItem>();
                            item.onClick.AddListener(OnSwitchPage);
                            _items.Add(item);
                        }

                        for (int i = 0; i < _items.Count; i++)
                        {
                            _items[i].SetData(i, e.File.PageCount);
                            _items[i].Hightlight(_selectPageIndex);
                        }

                        RefreshItemsVisible();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        private void OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
            RefreshTitle();
        }

        /// <summary>
        /// Destroys every row and empties the list, so later scrolls and events see no stale rows.
        /// </summary>
        private void OnFileCloseCompeleted(object sender,FileCloseEventArgs e)
        {
            // 清掉item
            for(int i=0;i< _items.Count;i++)
            {
                Destroy(_items[i].gameObject);
            }

            _items.Clear();

            AssetUnloadHelper.UnloadUnusedAssets();
        }

        /// <summary>
        /// ResponseReturn calls OnReturn, which acts like the back button. Registration is made in
        /// OnEnter and removed in OnExit.
        /// </summary>
        public void RegisterReturn()
        {
            ResponseReturn.Register(this);
        }

        public void UnregisterReturn()
        {
            ResponseReturn.Unregister(this);
        }

        public void OnReturn()
        {
            OnBack();
        }
    }
}
