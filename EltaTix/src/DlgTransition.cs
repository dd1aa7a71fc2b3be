/*
 * Drives the modal transition picker. OnEnter finds its UI parts by path and builds one classify
 * toggle for each configured group that has matching transitions, plus a trailing catch-all entry.
 * It then fills a reusable pool of TransitionItem views from
 * CustomTransitionManager.CurrTransitionDatas. Selecting, hovering or flipping the forward and
 * reverse toggles loads a preview video into a lazily created SmashPlayController; while a load is
 * in flight, only the latest requested path is kept in _waitLoadVideoPath. Previewing hides the
 * container, starts the effect and shows the container again one second after the effect-completed
 * callback. Applying writes EffectType on pages inside an UndoRedoTransition bracket and bumps
 * per-effect counters; these counters and the search counts are saved as JSON and used to order
 * the unfiltered list.
 */
using System.Collections.Generic;
using PriviZo.PPTPage;
using UnityEngine;
using MultiLanguage;
using System;
using PriviZo.TransitionEffect;
using Newtonsoft.Json;
using System.Linq;
using System.IO;
using SylaTec;
using SmashPlayer.Src.UnityComponent;
using EltaTix.UndoRedoOperations;
using PriviZo.UndoRedo;
using EltaTix;
using UnityEngine.UI;
using Autofac;
using GalroRo;
using PriviZo.Statistic;
using PriviZo.PPTSceneModule;
using PRIRAVEXCommon;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections;
using PRIRAVEXEventBus;

using WWWUtility = SylaTec.WWWUtility;

namespace EltaTix
{
    /// <summary>
    /// Modal dialog whose prefab comes from the asset bundle named in UIResInfo. Every UI field
    /// below is resolved by path in OnEnter, so all of them are null until OnEnter has run.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgtransition.ab")]
    public class DlgTransition : DlgModelBase, IModal
    {
        #region UI
        /// <summary>
        /// 容器
        /// </summary>
        Transform _containerTran;
        /// <summary>
        /// 主页容器
        /// </summary>
        Transform _transitionContainerTran;
        /// <summary>
        /// 搜索未找到提示
        /// </summary>
        Transform _noneSearchTipTran;
        /// <summary>
        /// 搜索框
        /// </summary>
        InputField _inputSearch;
        /// <summary>
        /// 清除搜索框
        /// </summary>
        Button _btnClearSearchInput;
        /// <summary>
        /// 正向toggle
        /// </summary>
        Toggle _toggleForward;
        /// <summary>
        /// 文字正向
        /// </summary>
        Text _toggleForwardTip;
        /// <summary>
        /// 反向toggle
        /// </summary>
        Toggle _toggleReverse;
        /// <summary>
        /// 文字反向
        /// </summary>
        Text _toggleReverseTip;
        /// <summary>
        /// 预览媒体
        /// </summary>
        RectTransform _previewMideaRT;
        /// <summary>
        /// sc
        /// </summary>
        ScrollRect _scrollRect;
        /// <summary>
        /// 全部应用
        /// </summary>
        Button _btnApplyAll;
        /// <summary>
        /// 应用
        /// </summary>
        Button _btnApplyCurrent;
        /// <summary>
        /// 预览
        /// </summary>
        Button _btnPreview;

        /// <summary>
        /// 过渡列表prefab
        /// </summary>
        GameObject _itemPrefab = null;
        /// <summary>
        /// 过渡列表
        /// </summary>
        List<TransitionItem> _itemList = new List<TransitionItem>();

        /// <summary>
        /// 分组toggle的Prefab
        /// </summary>
        GameObject _classifyTogglePrefab = null;
        /// <summary>
        /// 分组高亮条
        /// </summary>
        RectTransform _classifyHighlightSliderTran = null;
        /// <summary>
        /// 分组对象
        /// </summary>
        List<ClassifyItem> _classifyGroups = new List<ClassifyItem>();
        /// <summary>
        /// 分组Item
        /// </summary>
        ClassifyItem _allClassify;

        /// <summary>
        /// 当前分类
        /// </summary>
        TransitionGroup _currentGroup = null;
        /// <summary>
        /// 当前过渡
        /// </summary>
        TransitionData _selectItemData = null;

        /// <summary>
        /// 动画
        /// </summary>
        DG.Tweening.Tween _classifyHighlightTween = null;

        #endregion

        /// <summary>
        /// 播放器
        /// </summary>
        private SmashPlayController _smashPlayController;
        /// <summary>
        /// 正在加载视频中
        /// </summary>
        bool _isLoadingVideo = false;

        /// <summary>
        /// 正向还是反向
        /// </summary>
        static bool _isCheckToggleForward = true;

        /// <summary>
        /// 当前选中项(视频)是否播放过？
        /// </summary>
        private bool _selectItemPlayed = true;

        /// <summary>
        /// 搜索记录
        /// </summary>
        private List<TransitionUser> _searchRecords = null;
        /// <summary>
        /// 足迹记录
        /// </summary>
        private List<TransitionUser> _hotRecords = null;

        /// <summary>
        /// 切换效果的页码
        /// </summary>
        int _previewPageIndex;

        /// <summary>
        /// 搜索记录的路径
        /// </summary>
        string searchRecordsPath {
            // Per-user file under the roaming directory. RecordUserOperation compares a save path
            // against this value to decide which cached list to update, so this path and
            // hotRecordsPath must stay distinct.
            get {
                return Path.Combine(AppManager.Instance.RoamingDirctory, "Transition/SearchRecords.ini");
            }
        }
        /// <summary>
        /// 搜索记录
        /// </summary>
        List<TransitionUser> searchRecords {
            // Loaded from disk once, on first access, and cached in _searchRecords.
            // RecordUserOperation and RefreshTransitionItems change this same list in place, so
            // later reads see new counts and the new order without reloading.
            get {
                if (_searchRecords == null) {
                    try {
                        string searchPath = searchRecordsPath;
                        // A missing file is normal on first use. It leaves the field null, and the
                        // check below then turns that into an empty list.
                        if (File.Exists(searchPath)) {
                            _searchRecords = ReadConfigByPath<List<TransitionUser>>(searchPath);
                        }
                    } catch (Exception ex) {
                        // Read and parse failures are only logged. The list then starts empty, and
                        // the next recorded search overwrites the unreadable file with fresh JSON.
                        LogHelper.LogError(ex);
                    }
                    // Guarantees callers a non-null list whether the file is absent, empty,
                    // unreadable or deserialises to null.
                    if (_searchRecords == null) {
                        _searchRecords = new List<TransitionUser>();
                    }
                }
                return _searchRecords;
            }
        }

        /// <summary>
        /// 足迹记录的路径
        /// </summary>
        string hotRecordsPath {
            // File that records applied effects ("footprints"), kept in the same Transition folder
            // as the search records.
            get {
                return Path.Combine(AppManager.Instance.RoamingDirctory, "Transition/Hot.ini");
            }
        }
        /// <summary>
        /// 足迹记录
        /// </summary>
        List<TransitionUser> hotRecords {
            // Same lazy load-and-cache scheme as searchRecords, backed by _hotRecords. RecordHot
            // adds one to an effect's count each time that effect is applied.
            get {
                if (_hotRecords == null) {
                    try {
                        string hotPath = hotRecordsPath;
                        if (File.Exists(hotPath)) {
                            _hotRecords = ReadConfigByPath<List<TransitionUser>>(hotPath);
                        }
                    } catch (Exception ex) {
                        LogHelper.LogError(ex);
                    }
                    if (_hotRecords == null) {
                        _hotRecords = new List<TransitionUser>();
                    }
                }
                return _hotRecords;
            }
        }

        /// <summary>
        /// 过渡管理器
        /// </summary>
        CustomTransitionManager _customTransitionManager;

        /// <summary>
        /// The lookup paths below must match the prefab hierarchy. Find returns null for a missing
        /// node, and the chained gameObject or GetComponent access then throws, so the rest of
        /// setup is skipped.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            _containerTran = transform.Find("Container");
            _transitionContainerTran = _containerTran.Find("MainContainer/TransitionContainer");
            _noneSearchTipTran = _containerTran.Find("MainContainer/NoneSearchTip");

            // The item template stays in place and inactive. InitTransitionList clones it as
            // siblings under the same Content parent, so the template itself is never shown as an
            // item.
            _itemPrefab = _containerTran.Find("MainContainer/TransitionContainer/Left/Scroll View/Viewport/Content/ItemPrefab").gameObject;
            _itemPrefab.SetActive(false);
            _scrollRect = _containerTran.Find("MainContainer/TransitionContainer/Left/Scroll View").GetComponent<ScrollRect>();

            // The first classify toggle in the hierarchy is the template for the cloned group
            // toggles, and RefreshClassifyMenu later turns it into the catch-all entry.
            _classifyTogglePrefab = _containerTran.Find("MainContainer/MenuBar/Classify/Toggle").gameObject;
            _classifyHighlightSliderTran = _containerTran.Find("MainContainer/MenuBar/HighlightSlider") as RectTransform;

            Button BtnClose = _containerTran.Find("TitleContainer/Title/BtnClose").GetComponent<Button>();
            BtnClose.onClick.AddListener(OnClose);
            _inputSearch = _containerTran.Find("MainContainer/MenuBar/Search/Input").GetComponent<InputField>();
            // Typing only shows or hides the clear button. Searching happens on the search button
            // or on Enter, through onEndEdit.
            _inputSearch.onValueChanged.AddListener(OnInputSearchValueChange);
            _inputSearch.onEndEdit.AddListener(OnEndInputSearch);

            _btnClearSearchInput = _containerTran.Find("MainContainer/MenuBar/Search/Input/BtnClear").GetComponent<Button>();
            _btnClearSearchInput.onClick.AddListener(OnClearSearchInput);

            Button btnSearch = _containerTran.Find("MainContainer/MenuBar/Search/BtnSearch").GetComponent<Button>();
            btnSearch.onClick.AddListener(OnSearch);

            _btnApplyAll = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/BtnApplyAll").GetComponent<Button>();
            _btnApplyAll.onClick.AddListener(OnApplyAll);
            // Apply and preview are disabled when no file is open or the file has no pages. This
            // is evaluated once, here.
            _btnApplyAll.interactable = HavePage();

            _btnApplyCurrent = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/BtnApplyCurrent").GetComponent<Button>();
            _btnApplyCurrent.onClick.AddListener(OnApplyOne);
            _btnApplyCurrent.interactable = HavePage();

            _btnPreview = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/BtnPreview").GetComponent<Button>();
            _btnPreview.onClick.AddListener(OnPreviewSceneTransition);
            _btnPreview.interactable = HavePage();

            _toggleForwardTip = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/Direction/ToggleForward/Label").GetComponent<Text>();
            _toggleForward = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/Direction/ToggleForward").GetComponent<Toggle>();
            _toggleForward.onValueChanged.AddListener(OnToggleForwardValueChange);
            // The forward label starts white. The toggle handlers recolour each label between
            // white and light grey as its toggle changes.
            _toggleForwardTip.color = Color.white;
            _toggleReverseTip = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/Direction/ToggleReverse/Label").GetComponent<Text>();
            _toggleReverse = _containerTran.Find("MainContainer/TransitionContainer/Right/Bottom/Direction/ToggleReverse").GetComponent<Toggle>();
            _toggleReverse.onValueChanged.AddListener(OnToggleReverseValueChange);

            _previewMideaRT = _containerTran.Find("MainContainer/TransitionContainer/Right/Preview") as RectTransform;

            // Removing before adding means a single earlier subscription left in place is not
            // doubled when the dialog opens again.
            RemoveDelegate();
            AddDelegate();

            // Lets the dialog close itself when the app goes to HOME and rebind FileManager events
            // on EDIT. OnExit removes this handler again.
            PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;

            // Transition data, the default transition and the effect start used in this dialog
            // come from this container-resolved manager.
            _customTransitionManager = DependencyInjection.Container.Resolve<CustomTransitionManager>();

            // Order matters here. The classify menu reads the Tags of the current transitions, and
            // the item list is then built while _currentGroup is still null, which gives the
            // unfiltered, tiered ordering.
            RefreshClassifyMenu();
            RefreshTransitionItems();

            //播放
            _selectItemPlayed = false;
            // RefreshTransitionItems has just started the first load. While the player state is
            // None, Stopped or Complete, this only sets playOnLoaded, so playback begins once
            // loading finishes. If no video file existed, there is no player and nothing plays.
            PlayVideo();

            // Restores the direction chosen the last time the dialog closed. When the value
            // actually changes, setting isOn fires the toggle handler, which replays the preview
            // for that direction and sends a statistic event.
            if (_isCheckToggleForward) {
                _toggleForward.isOn = true;
            } else {
                _toggleReverse.isOn = true;
            }

            // Registered with ModalProxy as a modal for as long as the dialog is open. OnExit
            // unregisters it.
            RegisterModal();

            DetailGuideManager.Instance.ShowDetailGuide(DetailGuideManager.DetailGuideType.Transition);

            // The detail guide asks for anchor rects through the event bus, and RequestCallback
            // answers with the parts it should point at.
            EventBus.Instance.AddListener<RequestGuideTransitionEvent>(RequestGuideTransitionEvent.Request, RequestCallback);
        }

        /// <summary>
        /// Replies with the first classify toggle, the item viewport, the direction row and the
        /// preview button. After OnEnter, _classifyGroups always contains at least the catch-all
        /// entry, so index 0 exists.
        /// </summary>
        private void RequestCallback(RequestGuideTransitionEvent obj)
        {
            RectTransform rt = _classifyGroups[0].GetComponent<RectTransform>();
            EventBus.Instance.DispatchEvent(new AnswerGuideTransitionEvent(AnswerGuideTransitionEvent.Answer) { ToggleRT =  rt, LeftRT = _containerTran.FindComponent<RectTransform>("MainContainer/TransitionContainer/Left/Scroll View/Viewport"), DirectionRT =  _containerTran.FindComponent<RectTransform>("MainContainer/TransitionContainer/Right/Bottom/Direction"), PreviewRT  = _containerTran.FindComponent<RectTransform>("MainContainer/TransitionContainer/Right/Bottom/BtnPreview") });
        }

        /// <summary>
        /// Tears down what OnEnter set up. The player is destroyed only here, so switching between
        /// previews reuses it and only changes its url.
        /// </summary>
        protected override void OnExit()
        {
            //退出时才释放播放器中的资源
            if (_smashPlayController != null)
            {
                // Stops playback before the object is deactivated and destroyed.
                // UnloadUnusedAssets then asks Unity to free assets that are no longer referenced.
                _smashPlayController.Stop();
                _smashPlayController.gameObject.SetActive(false);
                GameObject.Destroy(_smashPlayController.gameObject);
                _smashPlayController = null;

                AssetUnloadHelper.UnloadUnusedAssets();
            }
            base.OnExit();
            RemoveDelegate();
            KillClassifyHighlight();
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
            // Drops the completion handler in case the dialog closes while a preview effect is
            // still running.
            TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener -= OnTransitionStop;
            // Stores the direction in a static field so the next dialog instance opens with the
            // same toggle on.
            _isCheckToggleForward = _toggleForward.isOn;
            UnregisterModal();
            DetailGuideManager.Instance.CloseDetailGuide(DetailGuideManager.DetailGuideType.Transition);
            EventBus.Instance.RemoveListener<RequestGuideTransitionEvent>(RequestGuideTransitionEvent.Request, RequestCallback);
        }

        #region Func

        /// <summary>
        /// 刷新左侧菜单
        /// </summary>
        void RefreshClassifyMenu()
        {
            // Group definitions come from TransitionGroup.ini in streaming assets, keyed by tag.
            // If the file is missing or unreadable, only an error is logged and the menu holds
            // just the catch-all entry.
            Dictionary<string, TransitionGroup> transitionGroups = ReadConfig<Dictionary<string, TransitionGroup>>("TransitionGroup");
            if (transitionGroups == null) {
                LogHelper.Log("Can't get TransitionGroup file.", LogHelper.LogType.Error);
            } else {
                foreach (var item in transitionGroups) {
                    // A group gets a toggle only when at least one current transition carries its
                    // key in Tags, so categories with no transitions do not appear.
                    if (_customTransitionManager.CurrTransitionDatas.Count(x => x.Tags.Contains(item.Key)) > 0) {
                        GameObject obj = GameObject.Instantiate(_classifyTogglePrefab);
                        // Passing false keeps the template's local layout values, so the clone
                        // sits in the same layout group as its siblings.
                        obj.transform.SetParent(_classifyTogglePrefab.transform.parent, false);
                        ClassifyItem groupItem = obj.AddComponent<ClassifyItem>();
                        groupItem.SetData(item.Value);
                        groupItem.onSelect = OnSelectClassify;
                        _classifyGroups.Add(groupItem);
                    }
                }
            }
            //加全部选项
            _allClassify = _classifyTogglePrefab.AddComponent<ClassifyItem>();
            _allClassify.SetData(null);
            _allClassify.onSelect = OnSelectClassify;
            _classifyGroups.Add(_allClassify);
        }

        /// <summary>
        /// 刷新过渡列表
        /// </summary>
        void RefreshTransitionItems()
        {
            // Builds the item pool on the first call. Every call then decides which transitions to
            // show and in what order, and rebinds the pool to that list.
            InitTransitionList();
            if (_customTransitionManager.CurrTransitionDatas != null) {
                List<TransitionData> showTransitionData = null;
                // With no group selected, the list is built in tiers, each skipping items already
                // placed: the default transition, new items by ShowIndex, searched effects by
                // count, applied effects by count, then the rest by localized name. For example,
                // with default ID 3, new items A (ShowIndex 2) and B (ShowIndex 1) and a search
                // record for C with count 5, the list starts with ID 3's item, then B, A, C.
                if (_currentGroup == null) {
                    showTransitionData = new List<TransitionData>();
                    List<TransitionData> tempList = _customTransitionManager.CurrTransitionDatas;
                    // Matching is by EffectID, so every entry sharing the default's ID lands in
                    // the first tier.
                    showTransitionData.AddRange(tempList.Where(x => x.EffectID == _customTransitionManager.CurrDefaultTransition.EffectID));
                    List<TransitionData> newList = tempList.Where(x => x.isNew).ToList();
                    // New items are ordered by ShowIndex, ascending.
                    newList.Sort((x, y) => {
                        return x.ShowIndex.CompareTo(y.ShowIndex);
                    });

                    newList.ForEach(x => {
                        if (!showTransitionData.Contains(x)) {
                            showTransitionData.Add(x);
                        }
                    });
                    List<TransitionUser> recordList = searchRecords;
                    if (recordList != null) {
                        // Sorts the cached search list itself, by count descending, so the
                        // in-memory list and its next save keep this order.
                        recordList.Sort((x, y) => {
                            return y.searchedCount.CompareTo(x.searchedCount);
                        });
                        List<TransitionData> recordTempList = new List<TransitionData>();
                        recordList.ForEach(x => {
                            // Each record pulls in every transition with that EffectID. A record
                            // whose effect is not in the current data adds nothing.
                            recordTempList.AddRange(tempList.Where(y => y.EffectID == x.effectId));
                        });
                        recordTempList.ForEach(x => {
                            if (!showTransitionData.Contains(x)) {
                                showTransitionData.Add(x);
                            }
                        });
                    }
                    List<TransitionUser> hotList = hotRecords;
                    if (hotList != null) {
                        // Applied-effect records are sorted by count descending, in place, just
                        // like the search records.
                        hotList.Sort((x, y) => {
                            return y.searchedCount.CompareTo(x.searchedCount);
                        });
                        List<TransitionData> recordTempList = new List<TransitionData>();
                        hotList.ForEach(x => {
                            recordTempList.AddRange(tempList.Where(y => y.EffectID == x.effectId));
                        });
                        recordTempList.ForEach(x => {
                            if (!showTransitionData.Contains(x)) {
                                showTransitionData.Add(x);
                            }
                        });
                    }
                    // The remaining transitions are wrapped in SortByChinese, named by their
                    // localized ThemeText, and sorted with that type's default comparison. The
                    // dictionary maps each wrapper back to the transition it came from.
                    List<SortByChinese> sortChineseList = new List<SortByChinese>();
                    Dictionary<SortByChinese, TransitionData> tempSortTransiton = new Dictionary<SortByChinese, TransitionData>();
                    tempList.ForEach(x => {
                        if (!showTransitionData.Contains(x)) {
                            SortByChinese sc = new SortByChinese()
                            {
                                Name = MultiLanguageManager.Instance.GetStringByID(x.ThemeText)
                            };
                            sortChineseList.Add(sc);
                            tempSortTransiton[sc] = x;
                        }
                    });
                    sortChineseList.Sort();
                    sortChineseList.ForEach(x => showTransitionData.Add(tempSortTransiton[x]));
                } else {
                    // With a group selected, only transitions tagged with the group's key are
                    // shown, in manager order, with no tiering.
                    showTransitionData = _customTransitionManager.CurrTransitionDatas.Where(x => x.Tags.Contains(_currentGroup.GroupLanguageKey)).ToList();
                }
                // Also reloads the preview for the selected item, or for the effect in use on the
                // page when nothing is selected.
                ShowTransitionItem(showTransitionData);
                LoadSelectTransitionVideo();
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        /// <param name="showTransitionData"></param>
        void ShowTransitionItem(List<TransitionData> showTransitionData)
        {
            // Pool entries are reused by position. The first Count entries are rebound to the new
            // data and the rest are hidden, so the list passed in must not be longer than the pool
            // InitTransitionList built.
            int pageEffectID = GetCurrentEffectID();
            for (int i = 0; i < showTransitionData.Count; i++) {
                _itemList[i].gameObject.SetActive(true);
                _itemList[i].SetData(showTransitionData[i]);
                // Every shown item is given the effect ID in use on the current page or selection.
                _itemList[i].SetAlreadyApplyOne(pageEffectID);
            }
            for (int i = showTransitionData.Count; i < _itemList.Count; i++) {
                _itemList[i].gameObject.SetActive(false);
            }
            RefreshHighlightItem();

            // Scrolling runs as a coroutine that waits for the end of the frame, so the layout
            // already reflects the items just activated.
            StartCoroutine(ScrollToShowSelectFX());
        }

        /// <summary>
        /// 滚动到指定位置
        /// </summary>
        /// <returns></returns>
        IEnumerator ScrollToShowSelectFX()
        {
            yield return new WaitForEndOfFrame();
            // The index counts only active items before the match, because hidden pool entries
            // take no space in the grid. For example, a match in pool slot 6 with slots 2 and 4
            // hidden gives index 4.
            int index = -1;
            int pageEffectID = GetCurrentEffectID();
            int offset = 0;
            for (int i = 0; i < _itemList.Count; i++) {
                if (_itemList[i].gameObject.activeSelf == false) {
                    offset++;
                    continue;
                } else {
                    if (_itemList[i].Data.EffectID == pageEffectID) {
                        index = i - offset;
                        break;
                    }
                }
            }
            if (index >= 0) {
                // Forces the layout to rebuild now, so content and viewport heights are current
                // before they are measured.
                LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.transform as RectTransform);
                GridLayoutGroup layoutGroup = _scrollRect.content.GetComponent<GridLayoutGroup>();
                // The visible height is the viewport minus the grid's top and bottom padding. Each
                // index is treated as its own row, with its top at (cellSize.y + spacing.y) *
                // index.
                float showHeight = _scrollRect.viewport.rect.height - layoutGroup.padding.top - layoutGroup.padding.bottom;
                float contentLength = _scrollRect.content.rect.height;
                float overflowWidth = contentLength - showHeight;
                // Turns the normalized position, where 1 is the top, into a top offset in content
                // space. For example, content 1000, visible height 400 and position 0.75 give an
                // overflow of 600, a top of 150 and a bottom of 550.
                float seekViewportTopPos = (1 - _scrollRect.verticalNormalizedPosition) * (contentLength < showHeight ? 0 : overflowWidth);
                float seekViewportBottomPos = seekViewportTopPos + showHeight;
                float itemHeight = layoutGroup.cellSize.y;
                float itemTopPos = (itemHeight + layoutGroup.spacing.y) * index;
                float itemBottomPos = itemTopPos + itemHeight;
                // Scrolls only when the item is partly outside the visible band, then puts its top
                // at the viewport top, clamped. For example, index 10, cell 40 and spacing 10 give
                // a top of 500; 500 / 600 ≈ 0.83 gives a normalized position of about 0.17.
                if (itemTopPos < seekViewportTopPos || itemBottomPos > seekViewportBottomPos) {
                    float pos = itemTopPos / (contentLength - showHeight);
                    _scrollRect.verticalNormalizedPosition = 1 - Mathf.Clamp01(pos);
                }
            } else {
                // No shown item uses the current effect, so the list is reset to the top.
                _scrollRect.verticalNormalizedPosition = 1;
            }
        }

        /// <summary>
        /// 初始化过渡列表
        /// </summary>
        void InitTransitionList()
        {
            //生成过渡
            if (_itemList.Count == 0) {
                // Runs only while the pool is empty. It creates one active TransitionItem for each
                // transition, in manager order, and hooks the select and hover listeners once, so
                // later refreshes only rebind.
                if (_customTransitionManager.CurrTransitionDatas != null) {
                    for (int i = 0; i < _customTransitionManager.CurrTransitionDatas.Count; i++) {
                        GameObject obj = GameObject.Instantiate(_itemPrefab);
                        obj.transform.SetParent(_itemPrefab.transform.parent, false);
                        obj.SetActive(true);

                        TransitionItem transitionItem = obj.AddComponent<TransitionItem>();
                        transitionItem.SetData(_customTransitionManager.CurrTransitionDatas[i]);
                        transitionItem.onSelect.AddListener(OnSelectTransitionItem);
                        transitionItem.onMouseEnter.AddListener(OnMouseEnterTransitionItem);
                        transitionItem.onMouseExit.AddListener(OnMouseExitTransitionItem);

                        _itemList.Add(transitionItem);
                    }
                }
            }
        }

        /// <summary>
        /// 选定当前项
        /// </summary>
        /// <param name="data"></param>
        private void OnSelectTransitionItem(TransitionData data)
        {
            // Choosing a different item marks its clip as unplayed. Hover previews are then
            // ignored until OnVideoPlayEnd or DelayShowContainerTran sets the flag back.
            if (_selectItemData != data) {
                _selectItemPlayed = false;
            }
            _selectItemData = data;
            RefreshHighlightItem();

            if (_smashPlayController != null)
            {
                // Rewinds the current clip before the new one loads. Seek(0) runs even when the
                // player was paused or finished.
                if (_smashPlayController.player.playState == PlayState.Playing)
                {
                    _smashPlayController.player.Pause();
                }
                _smashPlayController.player.Seek(0);
            }

            // Reselecting the same item stops, reloads and replays its video from the start.
            PlayPreviewVideoTransition(data);
        }

        /// <summary>
        /// 鼠标进入过渡图标
        /// </summary>
        /// <param name="data"></param>
        private void OnMouseEnterTransitionItem(TransitionData data)
        {
            // While a new selection's clip has not finished once, hovering does nothing, so the
            // selected preview is seen in full. With no selection, hovering previews freely.
            if (_selectItemData != null && _selectItemPlayed == false) {
                return;
            }
            PlayPreviewVideoTransition(data);
        }

        /// <summary>
        /// 鼠标离开过渡图标
        /// </summary>
        /// <param name="data"></param>
        private void OnMouseExitTransitionItem(TransitionData data)
        {
            // Leaving an item goes back to the selected video, or to the current-effect video,
            // under the same guard as entering.
            if (_selectItemData != null && _selectItemPlayed == false) {
                return;
            }
            LoadSelectTransitionVideo();
        }

        /// <summary>
        /// 刷新选中对象高亮状态
        /// </summary>
        void RefreshHighlightItem()
        {
            // Only active items are updated. Hidden pool entries are rebound and re-highlighted
            // before they are shown again.
            for (int i = 0; i < _itemList.Count; i++) {
                if (_itemList[i].gameObject.activeSelf)
                    _itemList[i].Highhight(_selectItemData != null && _itemList[i].Data == _selectItemData);
            }
        }

        /// <summary>
        /// 正向点击
        /// </summary>
        /// <param name="value"></param>
        void OnToggleForwardValueChange(bool value)
        {
            // Only the toggle being switched on replays the preview and sends a statistic.
            // GetVideoPath reads isOn, so the file for the new direction is picked.
            if (value) {
                PlayPreviewSelectTransitionVideo();
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_Type_Forward]);
            }
            // The label follows its toggle: white when on, light grey (204, 204, 204) when off.
            _toggleForwardTip.color = (value ? new Color32(255, 255, 255, 255) : new Color32(204, 204, 204, 255));
        }

        /// <summary>
        /// 逆向点击
        /// </summary>
        /// <param name="value"></param>
        void OnToggleReverseValueChange(bool value)
        {
            if (value) {
                PlayPreviewSelectTransitionVideo();
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_Type_Reverse]);
            }
            _toggleReverseTip.color = (value ? new Color32(255, 255, 255, 255) : new Color32(204, 204, 204, 255));
        }

        /// <summary>
        /// 选择分类
        /// </summary>
        /// <param name="group"></param>
        void OnSelectClassify(TransitionGroup group)
        {
            // A null group means the catch-all entry. The search text is cleared and the container
            // shown, so the group's list replaces any earlier search result or "none found" tip.
            _currentGroup = group;
            ShowSelectClassifyFX(_currentGroup);
            if (!string.IsNullOrEmpty(_inputSearch.text)) {
                _inputSearch.text = string.Empty;
            }
            ShowTransitionContainer();
            RefreshTransitionItems();

            if (group == null) {
                // Only the catch-all and two named groups send statistic events; other groups are
                // selected without one.
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_All]);
            }else if (group.GroupLanguageKey == "Transition_LensMovement") {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_CameraMotion]);
            } else if (group.GroupLanguageKey == "Transition_SmoothCohesion") {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_SmoothCohesion]);
            }
        }

        /// <summary>
        /// 展示选中的分组特效
        /// </summary>
        /// <param name="toGroup">目标分组</param>
        void ShowSelectClassifyFX(TransitionGroup toGroup)
        {
            // Finds the toggle whose GroupData is the target, where null matches the catch-all,
            // and slides the highlight bar onto it horizontally.
            ClassifyItem[] targetGroup = _classifyGroups.Where(x => x.GroupData == toGroup).ToArray();
            if (targetGroup.Length > 0) {
                //计算当前容器左上角屏幕坐标，计算相对当前位置便宜坐标，没有使用GetLocalCorners方法，因为反馈UI大小有问题
                Vector2 startPos = GetRectTransformCenterScreenPoint(_classifyHighlightSliderTran);
                Vector2 endPos = GetRectTransformCenterScreenPoint(targetGroup[0].transform as RectTransform);
                // The move is the difference between the two centers in screen pixels. For
                // example, a bar at x 120 and a target at x 300 move the bar by +180 from its
                // anchored x over 0.25 s.
                Vector2 diffPos = endPos - startPos;

                // A zero offset means the bar is already in place, so any running tween is left
                // alone. Otherwise the old tween is killed first, so two tweens do not drive the
                // same transform.
                if (diffPos.x != 0) {
                    KillClassifyHighlight();
                    _classifyHighlightTween = _classifyHighlightSliderTran.DOLocalMoveX(_classifyHighlightSliderTran.anchoredPosition.x + diffPos.x, 0.25f, false);
                }
            }
        }

        /// <summary>
        /// 返回矩形区域的中心点
        /// </summary>
        /// <param name="rt"></param>
        /// <returns></returns>
        Vector2 GetRectTransformCenterScreenPoint(RectTransform rt)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corners
            // 0 and 2 are opposite each other. Their midpoint, projected through the UI camera, is
            // the center in screen pixels.
            Vector3[] rect = new Vector3[4];
            rt.GetWorldCorners(rect);
            return (RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, rect[0]) + RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, rect[2])) * 0.5f;
        }

        /// <summary>
        /// 关闭分组滑动条动画
        /// </summary>
        void KillClassifyHighlight()
        {
            // The reference is set to null after Kill, so repeated calls, such as from OnExit, do
            // nothing.
            if (_classifyHighlightTween != null) {
                _classifyHighlightTween.Kill();
                _classifyHighlightTween = null;
            }
        }

        /// <summary>
        /// 预览切换场景效果
        /// </summary>
        private void OnPreviewSceneTransition()
        {
            // Without a selection, this previews the effect already in use on the page, or the
            // default. If no entry has that ID nothing plays, but the statistic is still sent.
            if (_selectItemData == null) {
                int pageEffectType = GetCurrentEffectID();
                if (_customTransitionManager.CurrTransitionDatas != null) {
                    List<TransitionData> selectData = _customTransitionManager.CurrTransitionDatas.Where(x => x.EffectID == pageEffectType).ToList();
                    if(selectData.Count > 0) {
                        OnPreviewSceneTransition(selectData[0]);
                    }
                }
            } else {
                OnPreviewSceneTransition(_selectItemData);
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_Preview]);
        }

        /// <summary>
        /// 预览切换场景效果
        /// </summary>
        /// <param name="data"></param>
        private void OnPreviewSceneTransition(TransitionData data)
        {
            // Needs an open file whose current page has loaded data. Otherwise it returns early,
            // before the dialog is hidden.
            if (data == null || FileManager.Instance.CurrentFile == null) {
                return;
            }
            PageInstance page = FileManager.Instance.CurrentFile.CurrentPage;
            if (page == null || page.pageData == null) {
                return;
            }
            // Effects with EffectType below 1000 play from the current page to itself. All others
            // need a neighbouring page as the destination.
            if (data.EffectType < 1000) {
                SceneTrack currentTrack = SceneTrackManager.Instance.GetSceneTrack(page.TrackIndex);
                CustomTransitionManager ctMgr = DependencyInjection.Container.Resolve<CustomTransitionManager>();
                if (currentTrack != null) {
                    // The container is hidden while the effect plays and brought back by
                    // OnTransitionStop. Removing before adding keeps a single subscription when
                    // preview is pressed again.
                    _containerTran?.gameObject.SetActive(false);
                    TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener -= OnTransitionStop;
                    TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener += OnTransitionStop;
                    // The direction argument is the inverse of the forward toggle, matching the
                    // reverse toggle when exactly one of the two is on.
                    ctMgr.StartEffect(data.EffectID, page, page, !_toggleForward.isOn);
                }
            } else {
                SceneTrack trackTemp = SceneTrackManager.Instance.GetSceneTrack(page.TrackIndex);
                int pageIndex = FileManager.Instance.CurrentFile.GetPageIndex(page);
                // The destination is the next page, or the previous page when the current page is
                // last: with 5 pages and index 4, the target is 3. When no target page or track is
                // found, a toast explains that this effect needs another page.
                if (pageIndex < FileManager.Instance.CurrentFile.PageCount - 1) {
                    _previewPageIndex = pageIndex + 1;
                } else {
                    _previewPageIndex = pageIndex - 1;
                }
                PageInstance targetPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, _previewPageIndex);
                if (targetPage != null && trackTemp != null) {
                    SceneTrack targetTrack = SceneTrackManager.Instance.GetSceneTrack(targetPage.TrackIndex);
                    if (targetTrack != null) {
                        _containerTran?.gameObject.SetActive(false);
                        TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener -= OnSmoothTransitioinStop;
                        TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener += OnSmoothTransitioinStop;
                        CustomTransitionManager ctMgr = DependencyInjection.Container.Resolve<CustomTransitionManager>();
                        if (ctMgr != null) {
                            // The effect camera uses the destination track's near and far clipping
                            // planes.
                            ctMgr.SetEffectCamClips(targetTrack.CamPoint.ClippingPlaneNear, targetTrack.CamPoint.ClippingPlaneFar);
                            ctMgr.StartEffect(data.EffectID, page, targetPage, !_toggleForward.isOn);
                        }
                        // The destination page is activated now and again one frame later through
                        // SetPageActive. OnSmoothTransitioinStop deactivates it afterwards unless
                        // it has become the current page.
                        targetPage.SetActive(true);
                        StartCoroutine(SetPageActive(targetPage));
                    }
                } else {
                    DlgToast.ShowToast(MultiLanguageDef.SmoothEffect_OnePage_Tips);
                }
            }
        }

        /// <summary>
        /// 预览特效
        /// </summary>
        /// <param name="data"></param>
        void PlayPreviewVideoTransition(TransitionData data)
        {
            // Plays only when the video file exists and a load was started or queued. Otherwise
            // the preview stays hidden.
            bool load = LoadVideo(data);
            if (load)
            {
                PlayVideo();
            }
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        void PlayVideo()
        {
            if (_smashPlayController) {
                // An idle, stopped or finished player has nothing ready to play, so playOnLoaded
                // tells it to start once the pending load completes. A player in any other state
                // except Playing is started directly, and a playing one is left alone.
                if (_smashPlayController.player.playState == PlayState.None || _smashPlayController.player.playState == PlayState.Stopped || _smashPlayController.player.playState == PlayState.Complete) {
                    _smashPlayController.playOnLoaded = true;
                } else if (_smashPlayController.player.playState != PlayState.Playing) {
                    _smashPlayController.Play();
                }
            }
        }

        /// <summary>
        /// 播放选中的预览特效
        /// </summary>
        void PlayPreviewSelectTransitionVideo()
        {
            // Same fallback as the other entry points: with nothing selected, the effect in use on
            // the page, or the default, is previewed.
            if (_selectItemData == null) {
                int pageEffectType = GetCurrentEffectID();
                var dataResult = _customTransitionManager.CurrTransitionDatas.Where(x => x.EffectID == pageEffectType);
                if (dataResult.Count() > 0) {
                    PlayPreviewVideoTransition(dataResult.ElementAt(0));
                }
            } else {
                PlayPreviewVideoTransition(_selectItemData);
            }
        }

        /// <summary>
        /// 获取通道计算后的交换视频路径
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        string GetVideoPath(TransitionData data)
        {
            // Returns an empty string when data is null or neither toggle is on. File.Exists then
            // fails and the preview is hidden.
            string fileName = string.Empty;
            if (data != null) {
                if (_toggleForward.isOn) {
                    fileName = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Transition/" + data.ForwardMediaPath);
                } else if (_toggleReverse.isOn) {
                    fileName = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Transition/" + data.ReverseMediaPath);
                }
                // EffectID 1001 uses a separate file with "2D" before the extension, so "x.mp4"
                // becomes "x2D.mp4". Replace changes every ".mp4" in the full path.
                if(data.EffectID == 1001) {
                    fileName =  fileName.Replace(".mp4","2D.mp4");
                }
            }
            return fileName;
        }

        /// <summary>
        /// 加载视频
        /// </summary>
        /// <param name="data"></param>
        bool LoadVideo(TransitionData data)
        {
            string videoPath = GetVideoPath(data);
            // A missing file hides the view (alpha 0) and returns false, so nothing plays; the
            // previous clip stays loaded behind it.
            if (File.Exists(videoPath)) {
                // A player already past None and Stopped stays visible across the reload. A new or
                // stopped player stays hidden until OnVideoInitialized shows it.
                if (_smashPlayController != null && _smashPlayController.player.playState != PlayState.None && _smashPlayController.player.playState != PlayState.Stopped) {
                    ShowVideo(true);
                }
                LoadVideo(videoPath);
                return true;
            } else {
                ShowVideo(false);
            }
            return false;
        }

        /// <summary>
        /// 加载视频文件
        /// </summary>
        /// <param name="videoPath"></param>
        private string _waitLoadVideoPath = string.Empty;
        /// <summary>
        /// Loads are serialised. While one is in flight, each new path overwrites
        /// _waitLoadVideoPath, so only the latest request runs when the current load finishes or
        /// fails: clicking A, B and C during A's load ends with C loaded and B skipped.
        /// </summary>
        void LoadVideo(string videoPath)
        {
            if (string.IsNullOrEmpty(videoPath)) {
                LogHelper.Log("DlgTransition LoadVideo videoPath is null", LogHelper.LogType.Info);
                return;
            }
            if (_isLoadingVideo) {
                _waitLoadVideoPath = videoPath;
                return;
            }
            _isLoadingVideo = true;
            _waitLoadVideoPath = string.Empty;
            // The first load builds the player object under the preview rect. It is 2 units
            // smaller than the rect on each axis and flipped vertically by its -1 y scale.
            if (_smashPlayController == null) {
                GameObject mediaObj = new GameObject("Media",
                    typeof(RectTransform),
                    typeof(RawImage),
                    typeof(SmashAudioPlayer),
                    typeof(SmashVideoPlayer),
                    typeof(SmashPlayController)
                );
                RectTransform mediaTran = mediaObj.transform as RectTransform;
                //媒体对象加到预览区中
                mediaTran.SetParent(_previewMideaRT, false);
                mediaTran.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _previewMideaRT.rect.width - 2);
                mediaTran.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _previewMideaRT.rect.height - 2);
                mediaTran.localScale = new Vector3(1, -1, 1);

                //播放器
                RawImage videoRawImage = mediaObj.GetComponent<RawImage>();
                SmashVideoPlayer slave = mediaObj.GetComponent<SmashVideoPlayer>();
                slave.renderTargets.Add(mediaObj);
                slave.renderUGUIs.Add(videoRawImage);
                // Turning raycastTarget off keeps the video surface from catching pointer events.
                videoRawImage.raycastTarget = false;
                _smashPlayController = mediaObj.GetComponent<SmashPlayController>();
                _smashPlayController.slave = slave;
                _smashPlayController.master = mediaObj.GetComponent<SmashAudioPlayer>();
                _smashPlayController.url = videoPath;
                // Listeners are attached after OnInitPlayer and before Load, so the initialized,
                // failed and play-end callbacks are in place before this load starts.
                _smashPlayController.OnInitPlayer();

                _smashPlayController.onInitialized.AddListener(OnVideoInitialized);
                _smashPlayController.onInitializeFailed.AddListener(OnVideoInitializeFailed);
                _smashPlayController.onPlayEnd.AddListener(OnVideoPlayEnd);
                // The new player stays hidden until OnVideoInitialized reports the first load.
                ShowVideo(false);
                _smashPlayController.Load(videoPath);
            }
            else {
                // Reuses the player: stop it, swap the url and load. Visibility stays as the
                // caller left it.
                _smashPlayController.Stop();
                _smashPlayController.url = videoPath;
                _smashPlayController.Load(videoPath);
            }
        }


        /// <summary>
        /// 对视频进行显示隐藏
        /// </summary>
        /// <param name="show"></param>
        void ShowVideo(bool show)
        {
            if (_smashPlayController != null) {
                // Hides the player by CanvasGroup alpha instead of deactivating it, so the player
                // object stays active while it is invisible.
                CanvasGroup canvasGroup = _smashPlayController.transform.GetOrAddComponent<CanvasGroup>();
                canvasGroup.alpha = show ? 1 : 0;
            }
        }

        /// <summary>
        /// 刷新选中的视频
        /// </summary>
        void LoadSelectTransitionVideo()
        {
            // A playing clip is paused and rewound. A paused or finished player has playOnLoaded
            // cleared, so the reloaded clip waits at its start instead of autoplaying.
            if (_smashPlayController != null && _smashPlayController.player.playState == PlayState.Playing) {
                _smashPlayController.Pause();
                _smashPlayController.Seek(0);
            }
            if (_smashPlayController != null && (_smashPlayController.player.playState == PlayState.Paused || _smashPlayController.player.playState == PlayState.Complete)) {
                _smashPlayController.playOnLoaded = false;
            }
            // With nothing selected, this loads the video of the effect in use on the page, or of
            // the default effect.
            if (_selectItemData == null) {
                int pageEffectType = GetCurrentEffectID();
                var dataResult = _customTransitionManager.CurrTransitionDatas.Where(x => x.EffectID == pageEffectType);
                if (dataResult.Count() > 0) {
                    LoadVideo(dataResult.ElementAt(0));
                }

                return;
            } else {
                LoadVideo(_selectItemData);
            }
        }

        /// <summary>
        /// 视频加载完毕
        /// </summary>
        void OnVideoInitialized()
        {
            // Clears the busy flag first, so the queued path, if there is one, can start loading
            // at once. With no queued path, the finished load is revealed.
            _isLoadingVideo = false;
            if (string.IsNullOrEmpty(_waitLoadVideoPath)) {
                ShowVideo(true);
            } else {
                LoadVideo(_waitLoadVideoPath);
            }
        }

        /// <summary>
        /// 视频加载失败
        /// </summary>
        void OnVideoInitializeFailed()
        {
            // A failed load is logged and leaves the view unchanged, but any queued path is still
            // loaded.
            LogHelper.Log("Video player init failed.", LogHelper.LogType.Error);
            _isLoadingVideo = false;
            if (!string.IsNullOrEmpty(_waitLoadVideoPath)) {
                LoadVideo(_waitLoadVideoPath);
            }
        }

        /// <summary>
        /// 当前视频播完
        /// </summary>
        void OnVideoPlayEnd()
        {
            // Marks the selected clip as seen, which lets hover previews work again, then reloads
            // the selection without autoplay.
            _selectItemPlayed = true;
            LoadSelectTransitionVideo();
        }

        /// <summary>
        /// 打开当前页面
        /// </summary>
        /// <param name="targetPage"></param>
        /// <returns></returns>
        IEnumerator SetPageActive(PageInstance targetPage)
        {
            // Waits one frame, then activates the destination page again.
            yield return null;
            targetPage.SetActive(true);
        }

        /// <summary>
        /// 过渡动画播放完成
        /// </summary>
        /// <param name="time"></param>
        void OnTransitionStop(float time)
        {
            // Unsubscribes itself, so each preview gets one callback, then starts
            // DelayShowContainerTran through Task.CreateTask to bring the dialog back.
            TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener -= OnTransitionStop;
            Task task = Task.CreateTask(DelayShowContainerTran(), true);
        }

        /// <summary>
        /// 丝滑过度播放完才打开当前页面
        /// </summary>
        /// <param name="time"></param>
        void OnSmoothTransitioinStop(float time)
        {
            TransitionEffectComponent.Instance.EffectMgr.OnTransitEfctCompletedListener -= OnSmoothTransitioinStop;
            // Undoes the temporary activation of the preview destination, unless that page has
            // since become the current page.
            if (FileManager.Instance.CurrentFile.CurrentPageIndex != _previewPageIndex) {
                PageInstance targetPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, _previewPageIndex);
                if (targetPage != null) {
                    targetPage.SetActive(false);
                }
            }
            Task task = Task.CreateTask(DelayShowContainerTran(), true);
        }

        /// <summary>
        /// 延迟打开预览窗口，卡顿时候避免被异值打断
        /// </summary>
        /// <returns></returns>
        private IEnumerator DelayShowContainerTran()
        {
            // Nothing is restored until the one-second wait ends; then the container, the player
            // state and the selected preview come back together.
            yield return new WaitForSeconds(1);
            _containerTran?.gameObject.SetActive(true);
            //由于视频正在加载中，有可能播放器会被打开
            if (_isLoadingVideo) {
                // Stop discards a half-finished load. Clearing the flag lets
                // LoadSelectTransitionVideo below start a fresh load instead of queueing behind
                // it.
                _smashPlayController?.Stop();
                _isLoadingVideo = false;
            }
            //初始播放完再播
            _selectItemPlayed = true;
            LoadSelectTransitionVideo();
        }
        #endregion

        #region 事件
        /// <summary>
        /// 应用当前过渡效果
        /// </summary>
        private void OnApplyOne()
        {
            // Without a selection nothing is written; the page's current effect is only previewed.
            // Either way the dialog closes right after the preview effect has started.
            if (_selectItemData == null) {
                OnPreviewSceneTransition();
            } else {
                OnApplyOne(_selectItemData);
            }
            UIManager.Instance.Close(this);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_ApplyOne]);
        }

        private void OnApplyOne(TransitionData data)
        {
            if (data != null) {
                // Applying the effect already in use does nothing: no record, no undo entry, no
                // refresh, no preview. Because mixed selections resolve to the default ID, they
                // are skipped only when the chosen effect is the default.
                if (GetCurrentEffectID() != data.EffectID) {
                    RecordHot(data);
                    // The targets are the selected pages. If PageSelection returns null, nothing
                    // is written, but the refresh and preview below still run.
                    List<PageInstance> list = DependencyInjection.Container.Resolve<PageSelection>().GetSelectedPages;
                    if (list != null) {
                        // The undo snapshot is taken after the current page is added to the list,
                        // so that page's old effect is part of the record.
                        if (FileManager.Instance.CurrentFile.CurrentPage != null && !list.Contains(FileManager.Instance.CurrentFile.CurrentPage)) {
                            list.Add(FileManager.Instance.CurrentFile.CurrentPage);
                        }
                        // The record starts before the EffectType writes and ends after them, and
                        // the operation is pushed to UndoRedoManager only when IsVaild reports
                        // true.
                        UndoRedoTransition undoRedo = OnStartChangeTransition(list);
                        for (int i = 0; i < list.Count; i++) {
                            list[i].pageData.EffectType = data.EffectID;
                        }
                        OnEndChangeTransition(list, undoRedo);
                    }
                    // Refreshing moves each item's applied marker and the scroll position to the
                    // new effect before the preview hides the dialog.
                    RefreshTransitionItems();
                    OnPreviewSceneTransition(data);
                }
            }
        }

        /// <summary>
        /// 套用全部过渡效果
        /// </summary>
        private void OnApplyAll()
        {
            // With nothing selected, apply-all copies the effect already in use on the page (or
            // the default) to every page.
            if (_selectItemData == null) {
                int pageEffectType = GetCurrentEffectID();
                if (_customTransitionManager.CurrTransitionDatas != null) {
                    var resultList = _customTransitionManager.CurrTransitionDatas.Where(x => x.EffectID == pageEffectType).ToList();
                    if(resultList.Count > 0) {
                        OnApplyAll(resultList[0]);
                    }
                }
            } else {
                OnApplyAll(_selectItemData);
            }
            UIManager.Instance.Close(this);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_ApplyAll]);
        }

        private void OnApplyAll(TransitionData data)
        {
            if (data != null) {
                // Unlike OnApplyOne there is no same-effect check, so the applied count goes up
                // and an undo record is attempted on every call.
                RecordHot(data);
                int pageCount = FileManager.Instance.CurrentFile.PageCount;

                // Collects every page by index, so a single undo snapshot covers the whole file.
                List<PageInstance> list = new List<PageInstance>();
                for (int i = 0; i < pageCount; i++) {
                    PageInstance pageTemp = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                    list.Add(pageTemp);
                }
                UndoRedoTransition undoRedo = OnStartChangeTransition(list);
                for (int i = 0; i < pageCount; i++) {
                    PageInstance pageTemp = list[i];
                    pageTemp.pageData.EffectType = data.EffectID;
                }
                OnEndChangeTransition(list, undoRedo);
                RefreshTransitionItems();
                OnPreviewSceneTransition(data);
            }
        }

        /// <summary>
        /// 搜索输入改变
        /// </summary>
        /// <param name="value"></param>
        private void OnInputSearchValueChange(string value)
        {
            // The clear button is visible only while the field holds text.
            _btnClearSearchInput?.gameObject.SetActive(!string.IsNullOrEmpty(value));
        }

        /// <summary>
        /// 结束搜索输入
        /// </summary>
        /// <param name="value"></param>
        private void OnEndInputSearch(string value)
        {
            // onEndEdit also fires when focus simply leaves the field. Checking Return or
            // KeypadEnter in this frame limits searching to an Enter press.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
                OnSearch();
            }
        }

        /// <summary>
        /// 清除搜索输入内容
        /// </summary>
        private void OnClearSearchInput()
        {
            // Setting the text also fires onValueChanged, which hides the clear button. The list
            // is then rebuilt for the group that is still selected.
            _inputSearch.text = string.Empty;
            ShowTransitionContainer();
            RefreshTransitionItems();
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void OnSearch()
        {
            if (_customTransitionManager.CurrTransitionDatas != null) {
                List<TransitionData> result = new List<TransitionData>();
                // A case-sensitive substring match of the trimmed text against each transition's
                // localized ThemeText, in manager order. Blank input gives no results and shows
                // the "none found" tip.
                string searchName = _inputSearch.text.Trim();
                if (!string.IsNullOrEmpty(searchName)) {
                    for (int i = 0; i < _customTransitionManager.CurrTransitionDatas.Count; i++) {
                        TransitionData item = _customTransitionManager.CurrTransitionDatas[i];
                        string local = MultiLanguageManager.Instance.GetStringByID(item.ThemeText);
                        if (local.Contains(searchName)) {
                            result.Add(_customTransitionManager.CurrTransitionDatas[i]);
                        }
                    }
                }
                // A search always covers every transition. The catch-all toggle is selected with
                // its callback detached, so OnSelectClassify does not clear the search text and
                // rebuild the list, and the highlight bar is then moved directly.
                if (_currentGroup != null) {
                    _allClassify.onSelect = null;
                    _allClassify.SelectThis();
                    _allClassify.onSelect = OnSelectClassify;
                    _currentGroup = null;
                    ShowSelectClassifyFX(_currentGroup);
                }
                // Only searches with results are recorded, adding one to the count of each matched
                // effect.
                if (result.Count > 0) {
                    RecordSerch(result);
                    ShowTransitionContainer();
                    ShowTransitionItem(result);
                } else {
                    ShowNoneSearchTip();
                }
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_Search]);
        }

        /// <summary>
        /// 搜索记录
        /// </summary>
        /// <param name="data"></param>
        void RecordSerch(List<TransitionData> data)
        {
            RecordUserOperation(data, searchRecordsPath);
        }

        /// <summary>
        /// 足迹
        /// </summary>
        /// <param name="data"></param>
        void RecordHot(TransitionData data)
        {
            // Each apply is recorded as a one-item list, so the effect's count goes up by one.
            List<TransitionData> list = new List<TransitionData> { data };
            RecordUserOperation(list, hotRecordsPath);
        }

        /// <summary>
        /// 记录用户操作
        /// </summary>
        /// <param name="data"></param>
        void RecordUserOperation(List<TransitionData> data,string savePath)
        {
            if (data != null && data.Count > 0) {
                // The cached list is chosen by comparing paths, so the file and the in-memory
                // counts stay in step. For example, a search matching effects 4 and 9, where 4
                // already has count 2, leaves 4 at 3 and adds 9 at 1.
                List<TransitionUser> records = savePath == hotRecordsPath ? hotRecords : searchRecords;
                for (int i = 0; i < data.Count; i++) {
                    TransitionUser[] recordTemp = records.Where(x => x.effectId == data[i].EffectID).ToArray();
                    if (recordTemp.Length == 0) {
                        records.Add(new TransitionUser { effectId = data[i].EffectID, searchedCount = 1 });
                    } else {
                        recordTemp[0].searchedCount++;
                    }
                }
                try {
                    // The whole list is rewritten as JSON each time, and the folder is created on
                    // the first save. Failures are only logged, so the in-memory counts can be
                    // ahead of the file.
                    string result = JsonConvert.SerializeObject(records);
                    if (!Directory.Exists(Path.GetDirectoryName(savePath))) {
                        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                    }
                    File.WriteAllText(savePath, result);
                } catch (Exception ex) {
                    LogHelper.LogError(ex);
                }
            }
        }

        /// <summary>
        /// 关闭文件，关闭过渡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Instance_OnFileCreateStart(object sender, EventArgs e)
        {
            // Ends an effect that is still playing before a new file is created.
            if (TransitionEffectComponent.Instance.IsPlaying()) {
                TransitionEffectComponent.Instance.Exit();
            }
        }

        void Instance_OnSwitchPageStart(object sender, GalroRo.PageSwitchEventArgs e)
        {
            // Ends an effect that is still playing as soon as a page switch begins.
            if (TransitionEffectComponent.Instance.IsPlaying()) {
                TransitionEffectComponent.Instance.Exit();
            }
        }

        void OnSwitchPage(object sender, GalroRo.PageSwitchEventArgs e)
        {
            //刷新过渡列表
            RefreshTransitionItems();
        }

        void OnPageAdded(object sender, GalroRo.PageAddEventArgs e)
        {
            //过渡时操作
            if (TransitionEffectComponent.Instance.IsPlaying()) {
                // Ends an effect that is still playing before the list is rebuilt for the added
                // page.
                TransitionEffectComponent.Instance.Exit();
            }
            RefreshTransitionItems();
        }

        void OnRemovePage(object sender, GalroRo.PageRemoveEventArgs e)
        {
            // Rebuilds the list so the applied marker and preview follow whatever page is current
            // after the removal.
            RefreshTransitionItems();
        }

        /// <summary>
        /// 显示过渡容器
        /// </summary>
        void ShowTransitionContainer()
        {
            // Shows the list and hides the "none found" tip. ShowNoneSearchTip does the reverse,
            // so exactly one of the two is visible.
            _transitionContainerTran?.gameObject.SetActive(true);
            _noneSearchTipTran?.gameObject.SetActive(false);
        }

        /// <summary>
        /// 显示空搜索提示
        /// </summary>
        void ShowNoneSearchTip()
        {
            _transitionContainerTran?.gameObject.SetActive(false);
            _noneSearchTipTran?.gameObject.SetActive(true);
        }

        /// <summary>
        /// 监听状态改变
        /// </summary>
        private void OnStateTransition(object sender, StateTransitionEventArgs e)
        {
            // HOME closes the dialog, and EDIT rebinds the FileManager handlers, with remove
            // before add so they are attached once. All other states are ignored.
            switch (e.CurState) {
                case FSMStateEnum.LOGIN:
                    break;
                case FSMStateEnum.HOME:
                    RemoveDelegate();
                    UIManager.Instance.Close(this);
                    break;
                case FSMStateEnum.EDIT:
                    RemoveDelegate();
                    AddDelegate();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 添加代理
        /// </summary>
        void AddDelegate()
        {
            FileManager.Instance.OnFileCreateStart += Instance_OnFileCreateStart;
            FileManager.Instance.OnSwitchPageStart += Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage += OnSwitchPage;
            FileManager.Instance.OnPageAdded += OnPageAdded;
            FileManager.Instance.OnPageRemoved += OnRemovePage;
        }

        /// <summary>
        /// 移除代理
        /// </summary>
        void RemoveDelegate()
        {
            FileManager.Instance.OnFileCreateStart -= Instance_OnFileCreateStart;
            FileManager.Instance.OnSwitchPageStart -= Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage -= OnSwitchPage;
            FileManager.Instance.OnPageAdded -= OnPageAdded;
            FileManager.Instance.OnPageRemoved -= OnRemovePage;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        void OnClose()
        {
            UIManager.Instance.Close(this);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThransitionSet_Close]);
        }

        /// <summary>
        /// 获取当前页面效果Id
        /// </summary>
        /// <returns></returns>
        int GetCurrentEffectID()
        {
            // Returns the effect ID the dialog treats as in use. It is the current page's effect
            // when nothing is selected, the shared effect when all selected pages agree, and
            // otherwise the default transition's. For example, selected pages with 3, 3, 3 give 3,
            // and 3, 5 give the default; a stored EffectType of -1, or no open file, also gives
            // the default.
            int pageEffectType = -1;
            List<PageInstance> pageList = DependencyInjection.Container.Resolve<PageSelection>().GetSelectedPages;
            if (pageList != null) {
                if (pageList.Count == 0) {
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null) {
                        pageEffectType = FileManager.Instance.CurrentFile.CurrentPage.pageData.EffectType;
                    }
                } else {
                    for (int i = 0; i < pageList.Count; i++) {
                        if (i == 0) {
                            pageEffectType = pageList[i].pageData.EffectType;
                        } else {
                            if (pageEffectType != pageList[i].pageData.EffectType) {
                                pageEffectType = -1;
                                break;
                            }
                        }
                    }
                }
            }
            if (pageEffectType == -1) {
                pageEffectType = _customTransitionManager.CurrDefaultTransition.EffectID;
            }
            return pageEffectType;
        }

        /// <summary>
        /// 读配置文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <returns></returns>
        T ReadConfig<T>(string fileName) where T : new()
        {
            // For example, "TransitionGroup" resolves to
            // ThirdPlugins/Transition/TransitionGroup.ini under the streaming assets path.
            string strFullPath = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Transition/" + fileName + ".ini");
            return ReadConfigByPath<T>(strFullPath);
        }

        /// <summary>
        /// 读文件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        T ReadConfigByPath<T>(string strFullPath) where T : new()
        {
            // On Windows the file is read directly from disk with backslashes turned into slashes,
            // and a missing file logs an error. Other platforms read through
            // WWWUtility.LoadTextSync.
            if (PlatformUtility.IsWindows) {
                strFullPath = strFullPath.Replace('\\', '/');
                if (!File.Exists(strFullPath)) {
                    LogHelper.Log(string.Format("File:[{0}] not exist!!", strFullPath), LogHelper.LogType.Error);
                    return default(T);
                }
                try {
                    string str = string.Empty;
                    using (StreamReader sr = new StreamReader(strFullPath)) {
                        str = sr.ReadToEnd();
                        sr.Close();
                    }
                    // An empty file returns default(T), which is null for the list and dictionary
                    // types read here.
                    if (str == string.Empty) return default(T);

                    // Deserialisation errors are caught and logged in this branch only. In the
                    // branch below they reach the caller, and the record getters catch them.
                    return JsonConvert.DeserializeObject<T>(str);
                } catch (System.Exception ex) {
                    LogHelper.LogError(ex);
                }
                return default(T);
            } else {
                string dataStr = WWWUtility.LoadTextSync(strFullPath);
                if (!string.IsNullOrEmpty(dataStr)) {
                    return JsonConvert.DeserializeObject<T>(dataStr);
                } else {
                    return default(T);
                }
            }
        }

        /// <summary>
        /// 撤销撤销功能，切换过渡感觉
        /// </summary>
        /// <param name="pages"></param>
        /// <returns></returns>
        private UndoRedoTransition OnStartChangeTransition(List<PageInstance> pages)
        {
            // The snapshot is taken before any EffectType write. onRedoUndo hooks
            // RefreshTransitionItems, so the list is rebuilt when this change is undone or redone.
            UndoRedoTransition undoRedoTransition = null;
            if (pages != null) {
                undoRedoTransition = new UndoRedoTransition();
                undoRedoTransition.StartRecord(pages);
                undoRedoTransition.onRedoUndo += RefreshTransitionItems;
            }
            return undoRedoTransition;
        }

        /// <summary>
        /// 记录撤销过渡
        /// </summary>
        /// <param name="pages"></param>
        /// <param name="undoRedo"></param>
        private void OnEndChangeTransition(List<PageInstance> pages, UndoRedoTransition undoRedo)
        {
            if (undoRedo != null) {
                // Records the pages' state after the writes. The operation reaches the undo stack
                // only when IsVaild reports true.
                undoRedo.EndRecord(pages);
                if (undoRedo.IsVaild()) {
                    UndoRedoManager.Instance.AddOperation(undoRedo);
                }
            }
        }
        #endregion

        /// <summary>
        /// 注册模态框
        /// </summary>
        public void RegisterModal()
        {
            // Registers this dialog with ModalProxy as an open modal.
            ModalProxy.Instance.RegisterModal(this);
        }

        /// <summary>
        /// 注销模态框
        /// </summary>
        public void UnregisterModal()
        {
            // Unregisters this dialog from ModalProxy.
            ModalProxy.Instance.UnregisterModal(this);
        }

        /// <summary>
        /// 是否存在页
        /// </summary>
        /// <returns></returns>
        private bool HavePage()
        {
            // True only when a file is open and has at least one page. OnEnter uses it to enable
            // the apply and preview buttons.
            return FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0;
        }
    }
}
