/*
 * Shows a dialog that browses 3D model resources: category tags on the left with optional hover
 * sub-menus of child tags, a search box, a paged grid of items, and insert and preview buttons on
 * each item. OnEnter binds the widgets and subscribes to download-manager and model-import events,
 * and OnExit removes those subscriptions. Init fetches the tag list, SetData builds one toggle per
 * tag, and switching on the first toggle sets _currentTag and calls RequestData. RequestData
 * clears the grid and asks for one page for the current tag, page and keyword; ResponseData drops
 * replies that no longer match, then shows the error panel, the empty icon or the items. Items are
 * kept in _nodes by identifier, so download progress, status and import-result events can find
 * their entry and its lazily created load mask.
 */
using PriviZo.Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EltaTix.ResourcesCenterData.DataModel;
using PriviZo.Statistic;
using PriviZo.Network.ContentManager;
using Autofac;
using UniRx;
using PriviZo;
using PriviZo.DataProvider.BaseData;
using EltaTix.ResourcesCenterData;
using EltaTix.ImportItem;

namespace EltaTix
{
    /// <summary>
    /// Fields marked with TransformBind are never assigned in this class; OnEnter calls
    /// AutoSetField on this transform before any of them is used.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/resourcecenter.ab", ResName = "ShowMore.prefab")]
    public class ShowMoreView : DlgModelBase
    {
        /// <summary>
        /// Binds the same path as _windowTr; AdaptScreenCenter moves this one, and the sub-menu
        /// code parents and positions against the other.
        /// </summary>
        [TransformBind("ShowMore")]
        private RectTransform _showTransformRect;

        [TransformBind("ShowMore/TitlePanel/BtnClose")]
        private Button _closeBtn;

        [TransformBind("ShowMore/Content/TagPanel/SplitLine")]
        private Image _spliteLine;

        /// <summary>
        /// OnEnter hides this button and the split line, and Init shows the button again.
        /// </summary>
        [TransformBind("ShowMore/Content/RightPanel/Top/InsertBtn")]
        private Button _insert3DLocalBtn;

        [TransformBind("ShowMore/Content/TagPanel/Scroll View/Viewport/Content")]
        private RectTransform _tagParentTr;

        [TransformBind("ShowMore/Content/RightPanel/Top/SearchPanel")]
        private RectTransform _searchTr;

        [TransformBind("ShowMore/Content/RightPanel/DataPanel/Scroll View/Viewport/Content")]
        private RectTransform _dataTr;

        [TransformBind("ShowMore/Content/RightPanel/Bottom/PagePanel")]
        private RectTransform _pageTr;

        /// <summary>
        /// ShowLoading spins this icon every frame until HideLoading disposes the rotation.
        /// </summary>
        [TransformBind("ShowMore/Content/RightPanel/DataPanel/Loading")]
        private RectTransform _loadingIcon;

        [TransformBind("ShowMore/Content/RightPanel/DataPanel/EmptyIcon")]
        private RectTransform _emptyIcon;

        /// <summary>
        /// Shown when the tag list comes back null or empty, or when a page reply has StatusCode
        /// -1.
        /// </summary>
        [TransformBind("ShowMore/Content/RightPanel/DataPanel/NetPanel")]
        private RectTransform _NetPanel;

        [TransformBind("ShowMore")]
        private RectTransform _windowTr;

        [TransformBind("ShowMore/TitlePanel/Title")]
        private Text _titlePanelText;

        [TransformBind("ShowMore/Content/TagPanel/Top/Name")]
        private Text _topName;

        /// <summary>
        /// Its LinkImageText link runs OnHrefClick, which retries either the tag list or the
        /// current page.
        /// </summary>
        [TransformBind("ShowMore/Content/RightPanel/DataPanel/NetPanel/LinkText")]
        private Text _refreshText;

        [TransformBind("ShowMore/Content/RightPanel/DataPanel/NetPanel/Text")]
        private Text _netErrotText;

        [TransformBind("ShowMore/Content/RightPanel/Top/InsertBtn/Text")]
        private Text _localText;

        [TransformBind("ShowMore/Content/RightPanel/DataPanel/EmptyIcon/Msg")]
        private Text _emptyText;

        /// <summary>
        /// The page number is counted from 1. Choosing a tag, choosing a sub-tag and searching all
        /// reset it to 1, and the page widget sets it directly.
        /// </summary>
        private int _currentPage = 1;//分页中，用于记录当前是在第几页

        /// <summary>
        /// This handle comes from Observable.EveryUpdate. It must be disposed, or the icon keeps
        /// rotating after it is hidden.
        /// </summary>
        private System.IDisposable _rotateLoadingIconTask;

        private SearchWidget _searchWidget;

        private PageWidget _pageWidget;//底部分页插件

        /// <summary>
        /// _lv1Tag is set when a top-level toggle turns on, which also clears _lv2Tag. _lv2Tag is
        /// set when a sub-menu entry is picked. _currentTag is whichever tag was chosen last, and
        /// it drives both RequestData and the stale-reply check in ResponseData.
        /// </summary>
        private ResourceTag _lv1Tag;//主标签
        private ResourceTag _lv2Tag;//子标签
        private ResourceTag _currentTag;//当前被选中的Tag

        /// <summary>
        /// Null until the first search. OnClearSearchResult empties it, and it is passed to the
        /// data manager as it is.
        /// </summary>
        private string _keyword; //搜索关键字

        /// <summary>
        /// Maps entity identifier to grid entry for the page on screen. ClearAll empties it, and
        /// SetupItems uses Add, so a duplicate identifier within one page throws.
        /// </summary>
        private Dictionary<string, Node> _nodes = new Dictionary<string, Node>();

        /// <summary>
        /// The tag list from the last SetData call. SelectedTag searches it to find the parent of a
        /// chosen sub-tag.
        /// </summary>
        private List<ResourceTag> _data;//右侧数据节点

        private GameObject _threedSubMenu;//标签选择子菜单

        /// <summary>
        /// Holds the pending one-second timer that closes the ThreeDTags sub-menu. Entering the tag
        /// item or the sub-menu disposes it, which cancels the close.
        /// </summary>
        private System.IDisposable _hideSubMenu;//隐藏子菜单的delay task

        /// <summary>
        /// Set when a preview opens and cleared by OnItemInsert and OnEnter. While it is true, the
        /// download progress and status handlers return early.
        /// </summary>
        bool _playModelPreview = false;//是否预览模型

        /// <summary>
        /// ResponseData stores the page count from the last successful reply here.
        /// </summary>
        private int _modelResourceTotal = 0; //获取模型资源总数数

        /// <summary>
        /// The identifier from the last insert click or download status change. OnModelEventImport
        /// uses it to find the entry for an import result.
        /// </summary>
        string _identifier = string.Empty;//当前的下载资源

        private LinkImageText _linkImageText;

        /// <summary>
        /// OnTagResult sets this to true when tags arrived and false when none did. OnHrefClick
        /// then refetches the page when it is true and the tag list when it is false.
        /// </summary>
        private bool _modelNetError = false;

        /// <summary>
        /// 点击将资源插入到ppt中的回调事件
        /// </summary>
        public event UnityEngine.Events.UnityAction OnImportModelResourcesEvent;

        /// <summary>
        /// 元素节点
        /// </summary>
        private class Node
        {
            /// <summary>
            /// The constructor fills every field below through a fixed child path. Transform.Find
            /// returns null for a missing child, and GetComponent on that null throws, so the item
            /// prefab must contain each path.
            /// </summary>
            public Transform root;

            public Text nameText;

            public Text sizeText;

            public Button insertBtn;

            public Button previewBtn;

            public RectTransform mask;

            public RectTransform fullMask;

            public RawImage thumImg;

            public Image newIcon;

            public Image hotIcon;

            public Image essenceIcon;

            public Image praiseImage;

            public Image downloadFinishIcon;

            public RectTransform nameBg;

            public RectTransform detailInfo;

            public Text nameText2;

            public Text fromText;

            public Text authorText;

            public Text downloadText;

            public Text praiseText;

            public Text insertText;

            public Text previewText;

            /// <summary>
            /// Stays null until a download, status or import event first needs it; then
            /// AttchLoadHandler adds the mask prefab under root.
            /// </summary>
            public ResourceLoadHandler loadHandler;

            /// <summary>
            /// 资源列表中的一个实体条目
            /// </summary>
            /// <param name="root">条目上的绑定节点</param>
            public Node(Transform root)
            {
                // Looks up all child widgets once, so later code reads fields instead of searching
                // the hierarchy again.
                this.root = root;
                nameText = root.Find("Mask/NameBg/Name").GetComponent<Text>();
                sizeText = root.Find("Mask/Size/Text").GetComponent<Text>();

                insertBtn = root.Find("Bottom/Menu/InsertBtn").GetComponent<Button>();
                // Looked up on the button object itself, not on a child. SetInsertText tests both
                // label fields before writing, so a button without its own Text component gets no
                // label change.
                insertText = root.Find("Bottom/Menu/InsertBtn").GetComponent<Text>();
                previewBtn = root.Find("Bottom/Menu/PreViewBtn").GetComponent<Button>();
                previewText = root.Find("Bottom/Menu/PreViewBtn").GetComponent<Text>();

                mask = root.Find("Mask").GetComponent<RectTransform>();
                fullMask = root.Find("FullMask").GetComponent<RectTransform>();
                thumImg = root.Find("Mask/Thumbnail").GetComponent<RawImage>();
                newIcon = root.Find("Mask/Labels/New").GetComponent<Image>();
                hotIcon = root.Find("Mask/Labels/Hot").GetComponent<Image>();
                essenceIcon = root.Find("Mask/Labels/Essence").GetComponent<Image>();
                downloadFinishIcon = root.Find("DownloadFinish").GetComponent<Image>();

                nameBg = root.Find("Mask/NameBg").GetComponent<RectTransform>();
                detailInfo = root.Find("Mask/DetailInfo").GetComponent<RectTransform>();
                nameText2 = root.Find("Mask/DetailInfo/Title").GetComponent<Text>();
                fromText = root.Find("Mask/DetailInfo/From/Text").GetComponent<Text>();
                authorText = root.Find("Mask/DetailInfo/Author/Text").GetComponent<Text>();
                downloadText = root.Find("Mask/DetailInfo/Bottom/Download/Text").GetComponent<Text>();
                praiseText = root.Find("Mask/DetailInfo/Bottom/Praise/Text").GetComponent<Text>();
                // The praise image is looked up here, but the hover handler hides it every time
                // the detail panel opens.
                praiseImage = root.Find("Mask/DetailInfo/Bottom/Praise").GetComponent<Image>();
                //预留大小
                root.Find("Mask/Size").gameObject.SetActive(true);
            }

            /// <summary>
            /// Wires pointer enter and exit on the name bar. Entering swaps the name bar for the
            /// detail panel and fills it; exiting swaps them back.
            /// </summary>
            public void SetupHoverEvent(ResourceEntity entity)
            {    
                //设置指针进入事件
                UIEventListen.Get(nameBg.gameObject).onEnter = (data) =>
                {
                    // Hides the name bar by alpha instead of deactivating it, so the object stays
                    // active and keeps receiving the exit event.
                    nameBg.GetComponent<CanvasGroup>().alpha = 0;
                    detailInfo.gameObject.SetActive(true);
                    // Starts from a 30-character cut of the title. While the text is taller than
                    // 37 units, it shortens the cut by one character. For example, if the
                    // 30-character cut wraps past that height but 28 characters fit, the loop
                    // writes 30, then 29, then 28 and stops.
                    int maxCount = 30;
                    bool showMore = false;
                    do
                    {
                        nameText2.text = StrHelper.CutString(entity.Title, maxCount);
                        showMore = nameText2.preferredHeight > 37;
                        maxCount -= 1;
                    }
                    while (showMore);

                    // The "from" and author rows are switched on only when the entity has a value
                    // for them.
                    if (!string.IsNullOrEmpty(entity.Sponsor))
                    {
                        fromText.transform.parent.gameObject.SetActive(true);
                        fromText.text = entity.Sponsor;
                    }


                    if (!string.IsNullOrEmpty(entity.Author))
                    {
                        authorText.transform.parent.gameObject.SetActive(true);
                        authorText.text = entity.Author;
                    }

                    //点赞没有显示
                    praiseImage?.gameObject.SetActive(false);

                    // Download and like counts are fetched again on every hover, and the callback
                    // writes into this entry's own labels.
                    ResourcesCenterDataMgr.Instance.UpdateDownloadsAndLikes(entity.Identifier, (info) =>
                    {
                        downloadText.text = info.DownloadCount.ToString();
                        praiseText.text = info.Likes.ToString();
                    });
                };

                UIEventListen.Get(nameBg.gameObject).onExit = (data) =>
                {
                    // Restores the name bar's alpha to 0.8 and hides the detail panel.
                    nameBg.GetComponent<CanvasGroup>().alpha = 0.8f;
                    detailInfo.gameObject.SetActive(false);
                };
            }
        }

        /// <summary>
        /// Runs each time the dialog opens. It binds fields, resets state, builds the search and
        /// page widgets, and subscribes to events that OnExit later removes.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();
            // Must come before any use of a TransformBind field, since those fields are assigned
            // only by this call.
            this.AutoSetField(transform);        

            // These flags carry over from an earlier opening, so they are reset here.
            _playModelPreview = false;
            _modelResourceTotal = 0;
            _modelNetError = false;            

            //绑定事件
            _closeBtn.onClick.AddListener(OnClose);

            //搜索面板
            var searchGo = RCUtil.LoadAsset<GameObject>("SearchWidget.prefab");
            // The search prefab is instantiated, given a SearchWidget component and parented
            // without keeping its world position. Search submits go to OnSearch, and clearing goes
            // to OnClearSearchResult.
            var searchGoIns = GameObject.Instantiate(searchGo);
            _searchWidget = searchGoIns.AddComponent<SearchWidget>();
            _searchWidget.transform.SetParent(_searchTr, false);
            _searchWidget.onSearch = OnSearch;
            _searchWidget.onClear = OnClearSearchResult;

            //页面尾部的页码控件
            var pageGo = RCUtil.LoadAsset<GameObject>("PageWidget.prefab");
            var pageGoIns = GameObject.Instantiate(pageGo);
            _pageWidget = pageGoIns.AddComponent<PageWidget>();
            _pageWidget.transform.SetParent(_pageTr, false);
            _pageWidget.GetComponent<RectTransform>().anchoredPosition = Vector2.one;
            // Any page change stores the new page and reloads the grid. The four button events
            // below only record statistics.
            _pageWidget.onPageChanged = (i) =>
            {
                _currentPage = i;
                RequestData();
            };
            _pageWidget.OnPagePreChanged += OnPagePreClick;
            _pageWidget.OnPageNextChanged += OnPageNextClick;
            _pageWidget.OnPageFirstChanged += OnPageFirstClick;
            _pageWidget.OnPageEndChanged += OnPageEndClick;

            // These bound widgets may be missing from the prefab, so each one is checked before
            // use.
            if (_insert3DLocalBtn)
            {
                _insert3DLocalBtn.onClick.AddListener(Insert3DLocalResources);
            }

            if(_refreshText)
            {
                // The link label is optional. Without LinkImageText, the retry link does nothing.
                _linkImageText = _refreshText.gameObject.GetComponent<LinkImageText>();
                if(_linkImageText)
                {
                    _linkImageText.onHrefClick.AddListener(OnHrefClick);
                }
            }

            //下载状态发生变化，更新显示状态
            //下载状态变化的事件处理
            HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.AddListener(OnItemProgressChanged);
            // These are instance-level download events; OnExit removes both listeners so a closed
            // dialog stops reacting.
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.AddListener(OnItemStatusChanged);

            //自定义导入，操作模型动作（预览或者旋转），插入
            ModelEventManager.Instance.OnModelEventImport += new System.EventHandler<PriviZo.Model.ModelEventArgs>(OnModelEventImport);


            // Hides the local-insert button and split line until Init runs; Init then shows the
            // button again.
            if (_spliteLine != null && _insert3DLocalBtn != null)
            {
                _spliteLine.gameObject.SetActive(false);
                _insert3DLocalBtn.gameObject.SetActive(false);
            }

            // Writes localized strings into the bound labels.
            SetLanguage();
        }

        /// <summary>
        /// Each of these four page-button handlers only sends a statistics event; the page change
        /// itself arrives through onPageChanged.
        /// </summary>
        private void OnPageEndClick(int obj)
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Last_Page]);
        }

        private void OnPageFirstClick(int obj)
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_First_Page]);
        }

        private void OnPageNextClick(int obj)
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Next_Page]);
        }

        private void OnPagePreClick(int obj)
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Previous_Page]);
        }

        /// <summary>
        /// Closes through UIManager and then records the close event.
        /// </summary>
        private void OnClose()
        {
            UIManager.Instance.Close(this);

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Close]);
        }

        /// <summary>
        /// Each label is checked first because any bound text may be absent from the prefab.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            if(_titlePanelText != null)
            {
                _titlePanelText.text = MultiLanguageDef.Ndr_3DTitle;
            }

            if (_refreshText)
            {
                _refreshText.text = MultiLanguageDef.Ndr_NetErrorLinkText;
            }
            if(_netErrotText)
            {
                _netErrotText.text = MultiLanguageDef.Ndr_NetErrorText;
            }

            if (_topName)
            {
                _topName.text = MultiLanguageDef.Ndr_ResourceType;
            }
            if (_localText)
            {
                _localText.text = MultiLanguageDef.Ndr_InsertLocalResource;
            }
            if (_emptyText)
            {
                _emptyText.text = MultiLanguageDef.Ndr_SearchEmpty;
            }
        }

        /// <summary>
        /// Retries after a failure. When the tag list never loaded, it calls Init again; otherwise
        /// it reloads the current page.
        /// </summary>
        private void OnHrefClick(string arg0)
        {
            if (!_modelNetError)
            {
                Init();
            }
            else
            {
                RequestData();
            }

            if (_linkImageText)
                _linkImageText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Makes the import model visible, records the click, and raises
        /// OnImportModelResourcesEvent for whatever handles local import.
        /// </summary>
        private void Insert3DLocalResources()
        {
            DependencyInjection.Container.Resolve<ImportItem.ImportItemModel>().SetModelVisable(true);

            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_3DLocalInsert]);

            OnImportModelResourcesEvent?.Invoke();
        }

        /// <summary>
        /// Undoes the subscriptions from OnEnter and stops the loading rotation so no per-frame
        /// work outlives the dialog.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            HideLoading();

            // Removal works even with a new delegate instance, because delegates compare equal by
            // target and method.
            ModelEventManager.Instance.OnModelEventImport -= new System.EventHandler<PriviZo.Model.ModelEventArgs>(OnModelEventImport);
            HttpDownloadBigFileManager.Instance.OnProgressChangeEvent.RemoveListener(OnItemProgressChanged);
            HttpDownloadBigFileManager.Instance.OnObjectStatusChangeEvent.RemoveListener(OnItemStatusChanged);

            // The page widget is created in OnEnter, so it is checked before its handlers are
            // removed.
            if (_pageWidget != null)
            {
                _pageWidget.OnPagePreChanged -= OnPagePreClick;
                _pageWidget.OnPageNextChanged -= OnPageNextClick;
                _pageWidget.OnPageFirstChanged -= OnPageFirstClick;
                _pageWidget.OnPageEndChanged -= OnPageEndClick;
            }
        }

        /// <summary>
        /// 界面打开的初始方法 刷新标签数据
        /// </summary>
        public void Init()
        {
            // Shows the local-insert button and keeps the split line hidden.
            if (_spliteLine != null && _insert3DLocalBtn != null)
            {
                _spliteLine.gameObject.SetActive(false);
                _insert3DLocalBtn.gameObject.SetActive(true);
            }

            // Requests the categories; OnTagResult receives the list.
            ResourcesCenterDataMgr.Instance.RefreshThreeModeCategories("ThreeModel", "", OnTagResult);
        }

        /// <summary>
        /// Turns the tag response into either the tag column or the network-error panel, and
        /// records which one happened for the retry link.
        /// </summary>
        private void OnTagResult(List<ResourceTag> tags)
        {
            // The error panel is hidden first, so a successful retry clears an earlier error.
            HideNetError();

            if (tags != null && tags.Count > 0) //有数据
            {
                SetData(tags);

                _modelNetError = true;
            }
            else//无数据，可能是异常
            {
                ShowNetError();

                _modelNetError = false;
            }
        }

        /// <summary>
        /// 赋值标签数据 然后将data推入道tagParentRect中
        /// </summary>
        public void SetData(List<ResourceTag> tags)
        {
            // Appends one toggle per tag under _tagParentTr without removing children that are
            // already there.
            _data = tags;
            var first = true;

            GameObject itemPrefab = RCUtil.LoadAsset<GameObject>("ResourceTagItem2.prefab");
            
            var group = _tagParentTr.GetComponent<ToggleGroup>();
            foreach (var tag in tags)
            {
                var itemGo = GameObject.Instantiate(itemPrefab);
                itemGo.name = tag.Identifier;
                itemGo.transform.SetParent(_tagParentTr, false);
                itemGo.transform.Find("Title").GetComponent<Text>().text = tag.Title;
                var toggle = itemGo.GetComponent<Toggle>();
                toggle.group = group;
                // Each lambda captures its own tag and item, because a foreach variable is fresh
                // on each pass.
                toggle.onValueChanged.AddListener(x => OnTagSelectChanged(x, tag, itemGo));
                UIEventListen.Get(itemGo.gameObject).onEnter += (data) => OnTagSelectEnter(tag, itemGo);
                UIEventListen.Get(itemGo.gameObject).onExit += (data) => OnTagSelectExit(tag, itemGo);

                var countText = itemGo.transform.Find("Count").GetComponent<Text>();
                // The count arrives asynchronously and is written as "(n)" into this item's count
                // label.
                ResourcesCenterDataMgr.Instance.LoadThreeDTagTotal(tag.Identifier, count =>
                {
                    countText.text = $"({count})";
                });


                var icon = itemGo.transform.Find("Icon").GetComponent<Image>();
                // The icon sprite name is built from the tag identifier. OnTagSelectChanged and
                // the hover handlers load another sprite with the same identifier for the
                // highlighted state.
                var sprite = RCUtil.LoadAsset<Sprite>($"icon-{tag.Identifier}.png");
                icon.sprite = sprite;

                //选中第一个
                if (first)
                {
                    first = false;
                    // The listener is added before isOn is set. Turning on the first toggle
                    // therefore runs OnTagSelectChanged, which sets _currentTag and calls
                    // RequestData while SetData is still running.
                    toggle.isOn = true;
                }

                if (tag.SubTag != null && tag.SubTag.Count > 0)
                {
                    // Only tags with child tags get the hover sub-menu.
                    SetupSubMenu(itemGo, tag);
                }

            }
        }

        /// <summary>
        /// 设置子菜单
        /// </summary>
        /// <param name="itemGo"></param>
        /// <param name="tag"></param>
        private void SetupSubMenu(GameObject itemGo, ResourceTag tag)
        {
            // Entering the item cancels any pending close, then opens ThreeDTags with the child
            // tags and the currently chosen sub-tag.
            UIEventListen.Get(itemGo).onEnter += (data) =>
            {
                if (_hideSubMenu != null)
                {
                    _hideSubMenu.Dispose();
                    _hideSubMenu = null;
                }

                var dlg = UIManager.Instance.Open<ThreeDTags>();
                dlg.SetData(tag.SubTag, _lv2Tag);
                // SelectedTag turns on the parent's toggle. If that toggle was off,
                // OnTagSelectChanged makes the parent current and requests it. The sub-tag then
                // differs from _currentTag, so it becomes current and is requested as well.
                // ResponseData drops the parent's reply because its TagId no longer matches.
                // Picking the sub-tag that is already current returns before the menu closes.
                dlg.onTagSelected = (subTag) =>
                {
                    //取消此菜单树的选中
                    SelectedTag(subTag);

                    if (subTag == _currentTag)
                    {
                        return;
                    }
                    UIManager.Instance.Close<ThreeDTags>();

                    _currentPage = 1;
                    _currentTag = subTag;
                    _lv2Tag = subTag;
                    RequestData();
                };

                // Converts the item's world position to screen space, then to a local point in the
                // window, and places the menu 100 units to its right. The canvas camera is used
                // when there is a canvas, and Camera.main otherwise.
                dlg.transform.SetParent(_windowTr, false);
                var canvas = dlg.GetComponentInParent<Canvas>();
                var camera = Camera.main;
                if (canvas != null)
                {
                    camera = canvas.worldCamera;
                }

                //转屏幕坐标
                var wordPos = RectTransformUtility.WorldToScreenPoint(camera, itemGo.transform.position);
                Vector2 localPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_windowTr, wordPos, camera, out localPos);
                dlg.transform.localPosition = localPos + new Vector2(100, 0);

                // Moving from the item into the menu within the one-second delay cancels the close
                // that the item's exit scheduled.
                UIEventListen.Get(dlg.gameObject).onEnter = (eventData) =>
                {
                    if (_hideSubMenu != null)
                    {
                        _hideSubMenu.Dispose();
                        _hideSubMenu = null;
                    }
                };
                UIEventListen.Get(dlg.gameObject).onExit = (data1) =>
                {
                    _hideSubMenu = Observable.Timer(System.TimeSpan.FromSeconds(1))
                            .Subscribe(_ =>
                            {
                                UIManager.Instance.Close<ThreeDTags>();
                            });
                };
                
            };
            // Leaving the tag item schedules the menu to close after one second instead of closing
            // it at once, so the pointer has time to reach the menu.
            UIEventListen.Get(itemGo).onExit += (data) =>
            {
                _hideSubMenu = Observable.Timer(System.TimeSpan.FromSeconds(1))
                        .Subscribe(_ =>
                        {
                            UIManager.Instance.Close<ThreeDTags>();
                        });
            };

        }

        /// <summary>
        /// 被选中的节点
        /// </summary>
        /// <param name="subTag"></param>
        private void SelectedTag(ResourceTag subTag)
        {
            // Finds the top-level tag whose SubTag list holds this exact instance; the match is by
            // reference, not by identifier.
            ResourceTag selectedLv1Tag = null;
            foreach (var item in _data)
            {
                if (item.SubTag != null)
                {
                    foreach (var child in item.SubTag)
                    {
                        if (child == subTag)
                        {
                            selectedLv1Tag = item;
                            break;
                        }
                    }

                    if (selectedLv1Tag != null)
                    {
                        break;
                    }
                }
            }

            //找一级菜单
            foreach (Transform itemGo in _tagParentTr)
            {
                // Tag items are named after their identifiers in SetData, so the name identifies
                // the parent's toggle.
                if (itemGo.gameObject.name == selectedLv1Tag.Identifier)
                {
                    itemGo.GetComponent<Toggle>().isOn = true;
                }
            }
        }

        /// <summary>
        /// 下载进度发生变化
        /// </summary>
        /// <param name="item"></param>
        protected void OnItemProgressChanged(string identifier, DownloadObjectItem item )
        {
            // Ignored while a preview is open.
            if(_playModelPreview)
            {
                return;
            }

            // Only entries on the current page are in _nodes, so progress for other resources is
            // dropped.
            if (_nodes.TryGetValue(identifier, out Node node))
            {
                if (node.loadHandler == null)
                {
                    // The mask is created on the first progress event and reused for later events.
                    node.loadHandler = AttchLoadHandler(node.root);
                }

                node.loadHandler.UpdateProgress(item.totalProgress);
            }
        }

        /// <summary>
        /// Creates the mask if needed before updating the button labels, which keeps this entry
        /// consistent with the other download handlers.
        /// </summary>
        private void SetNodeInsertText(string identifier,DownloadStatus downloadStatus)
        {
            if (_nodes.TryGetValue(identifier, out Node node))
            {
                if (node.loadHandler == null)
                {
                    node.loadHandler = AttchLoadHandler(node.root);
                }

                SetInsertText(node, downloadStatus);
            }
        }
        /// <summary>
        /// 设置条目上的插入和预览按钮显示状态
        /// </summary>
        /// <param name="node"></param>
        private void SetInsertText(Node node ,DownloadStatus downloadStatus)
        {

            // The preview label never changes with the download state, and both labels use the
            // same ellipsis limit.
            if (node.previewText)
            {
                node.previewText.text = MultiLanguageDef.Ndr_Preview;
                node.previewText.SetTextWithEllipsis(76);
            }
            // Downloaded maps to the insert text, Downloading maps to the downloading text, and
            // any other status maps to the download-resource text.
            string text = MultiLanguageDef.Ndr_Insert;
            if (node.insertText)
            {
                if (downloadStatus == DownloadStatus.Downloaded)
                {
                    text = MultiLanguageDef.Ndr_Insert;
                }
                else if (downloadStatus == DownloadStatus.Downloading)
                {
                    text = MultiLanguageDef.Ndr_Downloading;
                }
                else
                {
                    text = MultiLanguageDef.Ndr_DownloadResource;
                }
                
                node.insertText.text = text;
                node.insertText.SetTextWithEllipsis(76);
            }
        }

        /// <summary>
        /// 下载状态发生变化，通知UI变化
        /// </summary>
        /// <param name="newItem"></param>
        protected void OnItemStatusChanged(DownloadObjectItem newItem)
        {
            // The identifier is recorded before the preview check, so a later import result still
            // reaches this entry during a preview.
            _identifier = newItem.identifier;

            if (_playModelPreview)
            {
                return;
            }

            if (_nodes.TryGetValue(newItem.identifier, out Node node))
            {
                if (node.loadHandler == null)
                {
                   node.loadHandler = AttchLoadHandler(node.root);
                }

                // Downloaded shows the success mark and the finished icon, and downloadFail shows
                // the failed mark. Any other status only updates the labels.
                if (newItem.downloadStatus == DownloadStatus.Downloaded)
                {
                    node.loadHandler.ShowMarkSuccResult(node.fullMask);

                    node.downloadFinishIcon.gameObject.SetActive(true);
                }
                else if (newItem.downloadStatus == DownloadStatus.downloadFail)
                {
                    node.loadHandler.ShowMarkFialedResult(node.fullMask);
                }

                SetNodeInsertText(newItem.identifier, newItem.downloadStatus);
            }
        }

        /// <summary>
        /// 选择了标签
        /// </summary>
        /// <param name="selected"></param>
        /// <param name="tag"></param>
        /// <param name="node"></param>
        private void OnTagSelectChanged(bool selected, ResourceTag tag, GameObject node)
        {
            // Handles both directions of a tag toggle: on applies the highlight and loads data,
            // off restores the normal styling.
            var img = node.transform.Find("Icon").GetComponent<Image>();
            var titleText = node.transform.Find("Title").GetComponent<Text>();
            var countText = node.transform.Find("Count").GetComponent<Text>();

            if (selected)
            {
                // When the tag that is already current turns on again, the styling and the request
                // are both skipped.
                if (tag == _currentTag)
                {
                    return;
                }
                var sprite = RCUtil.LoadAsset<Sprite>($"icon-{tag.Identifier}-选中.png");
                img.sprite = sprite;
                titleText.color = new Color32(225, 175, 43, 255);
                countText.color = new Color32(225, 175, 43, 255);
                titleText.transform.localScale = Vector3.one;

                // A top-level choice clears _lv2Tag, so a reopened sub-menu gets no chosen
                // sub-tag.
                _lv1Tag = tag;
                _lv2Tag = null;
                _currentTag = tag;

                // Page 1 is requested for the new tag.
                _currentPage = 1;
                RequestData();
            }
            else
            {
                // Restores the unselected look, using the same values as OnTagSelectExit.
                var sprite = RCUtil.LoadAsset<Sprite>($"icon-{tag.Identifier}.png");
                img.sprite = sprite;
                titleText.color = Color.white;
                titleText.transform.localScale = Vector3.one;
                countText.color = new Color32(140, 140, 140, 255);
            }
        }

        /// <summary>
        /// 鼠标光标hover标签
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="node"></param>
        private void OnTagSelectEnter(ResourceTag tag, GameObject node)
        {
            // Applies the same highlight colors and sprite as a selected tag while the pointer is
            // over it.
            var img = node.transform.Find("Icon").GetComponent<Image>();
            var titleText = node.transform.Find("Title").GetComponent<Text>();
            var countText = node.transform.Find("Count").GetComponent<Text>();

            titleText.color = new Color32(225, 175, 43, 255);
            countText.color = new Color32(225, 175, 43, 255);
            titleText.transform.localScale = Vector3.one;
            var sprite = RCUtil.LoadAsset<Sprite>($"icon-{tag.Identifier}-选中.png");
            img.sprite = sprite;
        }

        /// <summary>
        /// 鼠标光标离开标签
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="node"></param>
        private void OnTagSelectExit(ResourceTag tag, GameObject node)
        {
            // The highlight is kept on exit when this tag's toggle is on.
            var toggle = node.GetComponent<Toggle>();
            if (toggle != null && toggle.isOn)//已经选中了 不需要恢复样式
            {
                return;
            }
            
            var img = node.transform.Find("Icon").GetComponent<Image>();
            var titleText = node.transform.Find("Title").GetComponent<Text>();
            var countText = node.transform.Find("Count").GetComponent<Text>();

            var sprite = RCUtil.LoadAsset<Sprite>($"icon-{tag.Identifier}.png");
            img.sprite = sprite;
            titleText.color = Color.white;
            titleText.transform.localScale = Vector3.one;
            countText.color = new Color32(140, 140, 140, 255);
        }

        /// <summary>
        /// A new keyword restarts at page 1 for the current tag.
        /// </summary>
        private void OnSearch(string keyword, bool isBtnClick = false)
        {
            _keyword = keyword;
            _currentPage = 1;

            //请求数据
            RequestData();

            //统计
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Search]);
        }

        /// <summary>
        /// Only the stored keyword is cleared. The grid keeps its results until the next page, tag
        /// or search request.
        /// </summary>
        private void OnClearSearchResult()
        {
            _keyword = string.Empty;
            //不需要去请求数据
        }

    

        /// <summary>
        /// Centers the window once at start; OnRectTransformDimensionsChange centers it again after
        /// resizes.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            AdaptScreenCenter();
        }

        /// <summary>
        /// Unity calls this when the RectTransform's size changes, for example when the screen
        /// resolution changes.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {

            AdaptScreenCenter();
        }

        /// <summary>
        /// Places the window at half the screen size, with y negated. A 1920x1080 screen gives
        /// (960, -540). Integer division drops the half pixel, so a width of 1367 gives 683.
        /// </summary>
        private void AdaptScreenCenter()
        {
            if (_showTransformRect)
            {
                int x = UnityEngine.Screen.width / 2;
                int y = UnityEngine.Screen.height / 2;
                _showTransformRect.anchoredPosition = new Vector2(x,-y);
            }
        }

        /// <summary>
        /// 把资源插入到ppt中
        /// </summary>
        /// <param name="node"></param>
        /// <param name="entity"></param>
        private void OnItemInsert(Node node, ResourceEntity entity)
        {
            // Resets the preview flag, so download events update entries again.
            Debug.LogFormat("OnInsert:{0},", entity.Title);
            _playModelPreview = false;
            // Unsupported formats show an alert and stop before anything is recorded.
            if(ResourcesCenterDataMgr.Instance.NonsupportThreeDResources(entity.FormatType))
            {
                DlgSimpleAlert.Open(MultiLanguageDef.Ndr_NotSupportFileInsert);
                return;
            }

            // The import model is hidden before inserting.
            DependencyInjection.Container.Resolve<ImportItem.ImportItemModel>().SetModelVisable(false);

            // Recorded so OnModelEventImport can mark this entry when the import result arrives.
            _identifier = entity.Identifier;
            // A non-empty path means the file is already local, so it is inserted directly.
            // Otherwise a placeholder insert runs through InsertPlaceholder.
            var path = ResourcesCenterDataMgr.Instance.LoadFile("ThreeModel", entity.Identifier, "");
            //路径
            if (!string.IsNullOrEmpty(path))
            {
                var insert = new InsertItemModel();
                insert.Insert(path, null);
                //文件已经下载过了 此时进行了覆盖,显示图标
                node.downloadFinishIcon.gameObject.SetActive(true);

                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Insert]);
            }
            else {
                //资源发生了变化
                new InsertPlaceholder().FakeInsert("ThreeModel", entity);

                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_DownloadResource]);
            }
        }
        /// <summary>
        ///处理意外
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnModelEventImport(object sender, ModelEventArgs e)
        {
            // Needs an identifier from an earlier insert or status change, and that entry must be
            // on the current page.
            if (string.IsNullOrEmpty(_identifier))
                return;
            if (_nodes.TryGetValue(_identifier, out Node node))
            {
                // Here the mask comes from RCUtil.AttchLoadHandler, not from this class's method
                // of the same name.
                if (node.loadHandler == null)
                    node.loadHandler = RCUtil.AttchLoadHandler(node.root);
                //插入成功
                if (e.ImportType == ImportTypeEnum.OperationTypeSucc)
                    node.loadHandler?.ShowMarkSuccResult(node.fullMask);
                //插入失败
                if (e.ImportType == ImportTypeEnum.OperationTypeFail || e.ImportType == ImportTypeEnum.OperationTypeCancle)
                {
                    // A cancelled import shows the same failed mark as a failed one.
                    node.loadHandler?.ShowMarkFialedResult(node.fullMask);
                }
            }
        }

        /// <summary>
        /// 预览资源
        /// </summary>
        /// <param name="node"></param>
        /// <param name="entity"></param>
        private void OnItemPreView(Node node, ResourceEntity entity)
        {
            // Blocks the download handlers from updating entries while the preview is open.
            _playModelPreview = true;

            //隐藏自己
            gameObject.SetActive(false);

            //是否提示图片加载中
            DependencyInjection.Container.Resolve<ImportItem.ImportItemModel>().SetModelVisable(false);

            // The preview gets the chosen entity and the item list of the current result.
            var preDlg = UIManager.Instance.Open<ThreeDPreview>();
            preDlg.SetData(entity, ResourcesCenterDataMgr.Instance.CurrentResourceResultEntity.Items);
            // On close, the current page is requested again so entries reflect downloads or
            // inserts made during the preview; the dialog is then shown again.
            preDlg.CloseCallback = () => {

                RequestData();//有可能插入

                PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThreeDPreviewFunction_Close]);

                gameObject.SetActive(true);
            };


            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShowMoreViewFunction_Preview]);
        }

        /// <summary>
        /// 预览中的下载事件
        /// </summary>
        /// <param name="identifier"></param>
        private void OnDownloadViewEvent(string identifier)
        {
            // Marks an entry as downloaded: it shows the finished icon, removes the mask and sets
            // the insert labels.
            if (_nodes.TryGetValue(identifier, out Node node))
            {
                if (node.loadHandler == null)
                {
                    node.loadHandler = AttchLoadHandler(node.root);
                }
                node.downloadFinishIcon.gameObject.SetActive(true);
                node.loadHandler.HideMark();

                SetInsertText(node, DownloadStatus.Downloaded);
            }
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        private void RequestData()
        {
            // Old items are destroyed and the spinner started before the request, so the grid is
            // empty while loading.
            ClearAll();
            HideEmpty();
            ShowLoading();
            
            // Requires _currentTag to be set. SetData sets it through the first toggle before any
            // other path can call this.
            ResourcesCenterDataMgr.Instance.LoadThreeModes("ThreeModel", _currentTag.Identifier, ResponseData, _currentPage, _keyword);
        }

        /// <summary>
        /// Handles one page reply. A non-null reply for another tag or page is dropped, so a late
        /// answer to an earlier request cannot overwrite the current one.
        /// </summary>
        private void ResponseData(ResourceResultEntity entity)
        {
            if (entity != null)
            {
                //关掉 之前的请求返回的状态导致的问题
                if (entity.TagId != _currentTag.Identifier || entity.PageNumber != _currentPage)
                {
                    return;
                }
            }

            HideLoading();
            HideNetError();
            // StatusCode -1 shows the error panel. A null reply or one with Count 0 shows the
            // empty icon. Both hide the page widget.
            if (entity != null && entity.StatusCode == -1)
            {
                ShowNetError();
                _pageWidget.gameObject.SetActive(false);
            }
            else if (entity == null || entity.Count == 0)
            {
                ShowEmpty();
                _pageWidget.gameObject.SetActive(false);
            }
            else
            {
                // On success, the items are built, then the page widget gets the reply's total
                // page count and the current page.
                HideEmpty();
                SetupItems(entity.Items);
                _pageWidget.gameObject.SetActive(true);

                _modelResourceTotal = entity.TotalPage();

                _pageWidget.SetPageData(entity.TotalPage(), _currentPage);
            }
        }

        /// <summary>
        /// Destroys every item in the grid and forgets their entries. Walking backwards keeps the
        /// indexes valid for the children that remain.
        /// </summary>
        private void ClearAll()
        {
            for (int i = _dataTr.childCount - 1; i >= 0 ; i--)
            {
                Destroy(_dataTr.GetChild(i).gameObject);
            }
            _nodes.Clear();
        }
              

        /// <summary>
        /// 设置列表，每次出来
        /// </summary>
        /// <param name="entities"></param>
        private void SetupItems(List<ResourceEntity> entities)
        {
            // Builds one entry per entity from the shared list-item prefab and registers it in
            // _nodes.
            var prefab = RCUtil.LoadAsset<GameObject>("CommonListItem.prefab");

            foreach (var entity in entities)
            {
                var go = GameObject.Instantiate(prefab);

                go.transform.SetParent(_dataTr, false);
                // Each Node captures its own entity in the callbacks below, so the buttons and
                // loaders act on the right resource.
                var node = new Node(go.transform);
                node.nameText.text = entity.Title;
                // The title is written and then shortened with an ellipsis. The detail panel has
                // its own cutting loop in SetupHoverEvent.
                node.nameText.SetTextWithEllipsis(122);

                node.sizeText.text = StrHelper.GenSizeStr(entity.TotalSourceSize);

                //加载图片  替换为真实信息
                ResourcesCenterDataMgr.Instance.LoadThumbnail(entity.CoverUrl, t2d =>
                {
                    // The thumbnail is resized from its current size to cover the image slot,
                    // keeping the texture's width-to-height ratio.
                    Vector2 orgSize = node.thumImg.rectTransform.sizeDelta;
                    node.thumImg.rectTransform.sizeDelta = RCUtil.ContentSizeCover(new Vector2(t2d.width, t2d.height), orgSize);

                    node.thumImg.texture = t2d;
                });

                node.newIcon.gameObject.SetActive(entity.IsNewTag);
                node.hotIcon.gameObject.SetActive(entity.IsHotTag);
                node.essenceIcon.gameObject.SetActive(entity.IsFineTag);
                node.SetupHoverEvent(entity);
                
                // The selection outline is always off in this list.
                node.root.Find("Selected").gameObject.SetActive(false);

                // Each entry first shows the download label. The background check below switches
                // it to insert when a local file exists.
                SetInsertText(node, DownloadStatus.notDownloaded);
                // The file lookup runs on a worker thread, and ObserveOnMainThread moves the
                // result back to Unity's main thread before the UI is touched.
                Observable.Start(() =>
                {
                    return ResourcesCenterDataMgr.Instance.LoadFile("ThreeModel", entity.Identifier, "", 0);
                }).ObserveOnMainThread().Subscribe((filePath) =>
                {
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        Debug.LogFormat("##############{0}", filePath);
                        node.downloadFinishIcon.gameObject.SetActive(true);
                        SetInsertText(node, DownloadStatus.Downloaded);
                    }
                });
                //插入
                node.insertBtn.onClick.AddListener(() => OnItemInsert(node, entity));
                //预览
                node.previewBtn.onClick.AddListener(() => OnItemPreView(node, entity));

              

                // Registering the entry by identifier lets the download and import events find it.
                _nodes.Add(entity.Identifier, node);
            }
           
        }

        /// <summary>
        /// 为资源附加一个载入的处理模块
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        protected ResourceLoadHandler AttchLoadHandler(Transform parent)
        {
            // Instantiates the insert-mask prefab under the given transform and returns a new
            // ResourceLoadHandler added to it.
            var maskGo = RCUtil.LoadAsset<GameObject>("InsertMask.prefab");
            var maskIns = GameObject.Instantiate(maskGo);
            maskIns.transform.SetParent(parent, false);
            return maskIns.AddComponent<ResourceLoadHandler>();
        }

        /// <summary>
        /// 显示加载动画
        /// </summary>
        private void ShowLoading()
        {
            // Any earlier rotation is disposed first, so repeated calls never stack rotations. At
            // -10 degrees per frame, 60 frames per second gives 600 degrees per second.
            _loadingIcon.gameObject.SetActive(true);
            if(_rotateLoadingIconTask != null)
            {
                _rotateLoadingIconTask.Dispose();
                _rotateLoadingIconTask = null;
            }
            _rotateLoadingIconTask = Observable.EveryUpdate().Subscribe(_=>
            {
                _loadingIcon.transform.Rotate(Vector3.forward, -10);
            });
        }

        private void HideLoading()
        {
            // Safe to call when nothing is spinning, because the handle is checked first.
            if (_rotateLoadingIconTask != null)
            {
                _rotateLoadingIconTask.Dispose();
                _rotateLoadingIconTask = null;
            }
            _loadingIcon.gameObject.SetActive(false);
        }

        private void ShowEmpty()
        {
            _emptyIcon.gameObject.SetActive(true);
        }

        private void HideEmpty()
        {
            _emptyIcon.gameObject.SetActive(false);
        }

        private void ShowNetError()
        {
            // The network panel may be absent from the prefab, so both methods check it before
            // toggling.
            if (_NetPanel) _NetPanel.gameObject.SetActive(true);
        }

        private void HideNetError()
        {
            if (_NetPanel) _NetPanel.gameObject.SetActive(false);
        }
    }
}
