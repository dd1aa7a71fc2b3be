/*
 * Runs the editor's slide thumbnail panel. OnEnter fills a tree list with one item per page of the
 * current file. After that, FileManager events (add, remove, move, switch, close, import) update
 * the list one change at a time, and only a file switch rebuilds it. Selection, drag reordering,
 * the add button, the context menu and keyboard shortcuts become FileManager calls plus
 * UndoRedoManager operations, and the FileManager events they raise update the list in turn. A
 * DOTween slide collapses and expands the panel, and the direction and target kept in fields let
 * SetMoveOverState finish it at once. For snapshots, every other page is moved to a separate layer
 * during capture and the cached layers are restored afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Autofac;
using PriviZo.PPTPage;
using PriviZo.InputEvent;
using PriviZo.Clipboard;
using PriviZo.UndoRedo;
using PriviZo.Statistic;
using PriviZo.Snapshot;
using PriviZo.WordCloud;
using PriviZo.TransitionEffect;
using SylaTec;
using SylaTec.LO;
using EltaTix.UndoRedoOperations;
using GalroRo;
using EltaTix;
namespace EltaTix
{
    /// <summary>
    /// Thumbnail side panel. It answers keyboard and clipboard commands while focused and mirrors
    /// FileManager page events into its list.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/PageViewList.ab")]
    public class PageViewList : DlgModelBase, IKeyboardResponser, IClipboardResponser
    {
        /// <summary>
        /// Created and attached in OnEnter. Every list change, selection and scroll goes through
        /// this control, and its TreeRootList order is kept matching the page order of the current
        /// file.
        /// </summary>
        private PageViewListTreeCtrl _uilstPageView = null;

        /// <summary>
        /// Direction of the slide in progress, used to finish it at once in SetMoveOverState.
        /// </summary>
        internal enum MoveDirect
        {
            /// <summary>
            /// No slide is pending, so SetMoveOverState only snaps the position to moveTargetX and
            /// leaves the buttons as they are.
            /// </summary>
            NoMove = 0,
            /// <summary>
            /// Set while the panel slides left by its own width, out of view.
            /// </summary>
            Collapse = 1,
            /// <summary>
            /// Set while the panel slides back to a local x of 0.
            /// </summary>
            Expand = 2,
        }

        /// <summary>
        /// Holds the running collapse or expand tween, or null when idle. The click handlers refuse
        /// to start a new slide while it is non-null, and each OnComplete callback sets it back to
        /// null.
        /// </summary>
        private Tweener tweenerPageView;
        /// <summary>
        /// Shown only while the panel is expanded; EnablePageViewCollapse toggles it.
        /// </summary>
        private Button btnPageViewCollapse;
        /// <summary>
        /// Shown only while the panel is collapsed, so it is the one control left to bring the
        /// panel back.
        /// </summary>
        private Button btnPageViewExpand;
        /// <summary>
        /// Interactable only while a current file exists. OnEnter, the file switch handler and the
        /// file close handler keep that in step.
        /// </summary>
        private Button _btnAddNewPage;
        /// <summary>
        /// Holds the add button and the page index texts. Its layout is rebuilt whenever those
        /// texts change width.
        /// </summary>
        private RectTransform rectTransBottomContainer;
        /// <summary>
        /// Parent of the two index texts. RefreshCurrentPageIndexShow does nothing until this is
        /// found.
        /// </summary>
        private RectTransform _pageIndexContainer;
        /// <summary>
        /// Shows the one-based current page index.
        /// </summary>
        private Text textCurrentPageIndexText;
        /// <summary>
        /// Shows the page count, prefixed with a slash.
        /// </summary>
        private Text textCurrentFilePageCountText;

        /// <summary>
        /// Scroll view that hosts the tree control. ShowContainer hides it when the panel
        /// collapses.
        /// </summary>
        private Transform _scrollViewTran;
        /// <summary>
        /// Bottom bar, hidden together with the scroll view when the panel collapses.
        /// </summary>
        private Transform _bottomTran;
        /// <summary>
        /// Resize handle carrying UIDragResize, also hidden while collapsed so the hidden panel
        /// cannot be dragged wider.
        /// </summary>
        private Transform _dragTargetTran;

        /// <summary>
        /// Local x the last slide aimed at: 0 when expanding, minus the panel width when
        /// collapsing. SetMoveOverState snaps the panel to this value.
        /// </summary>
        private float moveTargetX = 0;
        /// <summary>
        /// Direction of the slide in progress. Each tween's OnComplete callback and
        /// SetMoveOverState reset it to NoMove.
        /// </summary>
        private MoveDirect moveDirect = MoveDirect.NoMove;

        /// <summary>
        /// File indexes of the dragged pages, filled by OnDragBegin. These lists are reused, and
        /// OnDragBegin clears both at the start of every drag.
        /// </summary>
        private List<int> listDragBeginIndexs = new List<int>();
        /// <summary>
        /// List positions of the dragged pages after the drop, filled by OnDragEnd.
        /// </summary>
        private List<int> listDragEndIndexs = new List<int>();

        /// <summary>
        /// Background image on the panel root. It may be null, so ShowContainer checks it before
        /// toggling.
        /// </summary>
        private Image _contanerBG = null;

        /// <summary>
        /// Starting value only. OnEnter replaces it with half the screen-scaled width.
        /// </summary>
        private float minWidth = 80;
        /// <summary>
        /// Starting value only. OnEnter replaces it with one and a half times the screen-scaled
        /// width.
        /// </summary>
        private float maxWidth = 314f;

        /// <summary>
        /// Original layers of objects hidden during a snapshot, restored and cleared when it
        /// completes.
        /// </summary>
        private Dictionary<GameObject, int> dicPageLayerCache = new Dictionary<GameObject, int>();

        /// <summary>
        /// Every Find and GetComponent call here expects the prefab's fixed child names. A missing
        /// child makes the call that follows throw, and the rest of setup does not run.
        /// </summary>
        protected override void OnEnter()
        {
            // The base class runs first, so its setup is done before any child lookups or
            // subscriptions.
            base.OnEnter();

            // The panel root's own Image serves as the container background that collapsing hides.
            _contanerBG = GetComponent<Image>();
            _scrollViewTran = transform.Find("Scroll View");
            ScrollRect scrollView = _scrollViewTran.GetComponent<ScrollRect>();
            if (scrollView != null)
            {
                // ScrollRect recomputes the scrollbar handle size as the content moves, so the 30%
                // minimum is applied again on every scroll change.
                scrollView.onValueChanged.AddListener((v2) =>
                {
                    ControlScrollHandle(scrollView);
                });
            }

            // The tree control and the item template are added at runtime. The template is hidden
            // and serves only as the source for cloned items.
            _uilstPageView = _scrollViewTran.AddComponent<PageViewListTreeCtrl>();
            // FindDeepChild searches the whole subtree for "Item", so the template can sit
            // anywhere under the scroll view.
            Transform uTreeItem = _scrollViewTran.FindDeepChild("Item");
            uTreeItem.AddComponent<PageViewItem>();
            _uilstPageView.uTreeItem = uTreeItem.gameObject;
            uTreeItem.gameObject.SetActive(false);

            // The collapse and expand buttons are direct children of the panel, not of the scroll
            // view or bottom bar, so ShowContainer never hides them.
            btnPageViewCollapse = transform.Find("BtnCollapse").GetComponent<Button>();
            btnPageViewCollapse.onClick.AddListener(OnBtnPageViewCollapseClick);

            btnPageViewExpand = transform.Find("BtnExpand").GetComponent<Button>();
            btnPageViewExpand.onClick.AddListener(OnBtnPageViewExpandClick);

            // Hidden with the scroll view when the panel collapses.
            _bottomTran = transform.Find("Bottom");
            rectTransBottomContainer = transform.Find("Bottom/BottomContainer") as RectTransform;

            // The add button sits inside the bottom container, so it is hidden along with the
            // bottom bar while collapsed.
            _btnAddNewPage = rectTransBottomContainer.Find("Btn_AddNewPage").GetComponent<Button>();
            _btnAddNewPage.onClick.AddListener(OnBtnAddNewPageClick);
            // With no file open the button starts disabled, and OnBtnAddNewPageClick also checks
            // for a file before adding.
            _btnAddNewPage.interactable = FileManager.Instance.CurrentFile != null;
            // Fixed tooltip text. SetLanguage, called at the end of OnEnter, replaces it with the
            // localized tip.
            MouseHoverTip.AddMouseHoverTip(_btnAddNewPage.gameObject, "新增幻灯片页", TextAnchor.MiddleLeft, true);

            // The index texts are looked up under this container, and RefreshCurrentPageIndexShow
            // rebuilds the layout of the outer bottom container.
            _pageIndexContainer = rectTransBottomContainer.Find("PageIndexContainer").GetComponent<RectTransform>();
            textCurrentPageIndexText = _pageIndexContainer.Find("CurrentPageIndexText").GetComponent<Text>();
            textCurrentFilePageCountText = _pageIndexContainer.Find("CurrentFilePageCountText").GetComponent<Text>();

            _dragTargetTran = transform.Find("DragTarget");
            // The resize handle is added at runtime and drives this panel's own RectTransform from
            // its east side. Its limits are set further down, once the width has been scaled.
            UIDragResize uiDragResize = _dragTargetTran.AddComponent<UIDragResize>();
            RectTransform uiRectTransForm = transform as RectTransform;
            uiDragResize.SetTarget(uiRectTransForm);
            uiDragResize.SetDirection(UIDragDirection.East);
            // Each FileManager subscription made here has a matching removal in OnExit. Handlers
            // added or removed here need a matching change there.
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnPageAdded += OnPageAdded;
            FileManager.Instance.OnPageRemoved += OnRemovePage;
            FileManager.Instance.OnSwitchPageStart += OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage += OnSwitchPage;
            FileManager.Instance.OnPageMoved += Instance_OnFileMovePage;
            FileManager.Instance.OnFileCloseCompeleted += OnFileCloseCompeleted;
            FileManager.Instance.OnFileImportCompeleted += OnFileImportCompeleted;

            // Watches focus changes so the list can react when focus returns to the scene in page
            // view.
            FocusControl.Instance.OnFocusChanged += Instance_OnFocusChanged;

            // Selection, select-all and drag events from the tree control lead to page switches,
            // selection notifications and file reorders in the handlers below.
            _uilstPageView.onSelect.AddListener(OnSelectItem);
            _uilstPageView.onSelectAll.AddListener(OnSelectAllItem);
            _uilstPageView.onBeginDrag.AddListener(OnDragBegin);
            _uilstPageView.onEndDrag.AddListener(OnDragEnd);
            // Item create and remove hooks attach and detach each thumbnail's transition listener,
            // so recycled or removed items do not keep stale handlers.
            _uilstPageView.OnItemCreatedAction += OnItemCreated;
            _uilstPageView.OnItemRemoveAction += OnItemRemove;
            // Selection after a paste comes through this event, not through the keyboard Paste
            // branch.
            ClipboardPaste.Instance.OnPagePaste += Instance_OnPagePaste;
            // The right-click listener is registered for the whole app, which is why
            // OnMouseRightClickUp first checks that this panel has focus.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.RightClickUp, EMouseKey.LeftButton, OnMouseRightClickUp);

            // Parse events show and hide the loading mask on thumbnails, matched by page ID.
            LOParseManager.Instance.OnParsePageInsertCompletedEvent += OnParsePageInsertCompeleted;
            LOParseManager.Instance.OnParsePageCompletedEvent += OnParsePageItemsCompleted;
            SceneTrackController.Instance.OnPageTrackChanged += Instance_OnPageTrackChanged;
            // Scene loads, state transitions and transition-effect exits all lead to a thumbnail
            // refresh while the panel is active.
            PPTSceneController.Instance.OnSceneLoadStart += OnPPTSceneLoadStart;
            PPTSceneController.Instance.OnSceneLoadCompleted += OnPPTSceneLoadCompleted;
            PPTStateManager.Instance.OnStateTransitionChanged += OnstateTransition;
            TransitionEffectComponent.Instance.OnTransitExitListener += OnTransitExit;

            // The index text is set before the list is filled, so it is correct even when
            // RefreshPageView returns early with no file.
            RefreshCurrentPageIndexShow();
            // Builds the list from the current file. With no file it leaves the list empty.
            RefreshPageView();
            // PageSelection is resolved from the dependency container each time it is needed, and
            // Init hands it this panel.
            PageSelection pageSelection = DependencyInjection.Container.Resolve<PageSelection>();
            pageSelection.Init(this);

            // Screen width is clamped to at least 1920, so the panel only grows on wider screens.
            // For example, a 200-wide panel at 3840 with a menu ratio of 1 becomes 200 * 3840 /
            // 1920 = 400; below 1920 the width stays as authored, apart from the ratio.
            float width = Screen.width < 1920 ? 1920 : Screen.width;
            
            // Only the x size is scaled; the height is kept as authored.
            uiRectTransForm.sizeDelta = new Vector2(uiRectTransForm.sizeDelta.x * width / 1920f * PPTRatioController.Instance.GetLeftMenuRatio(), uiRectTransForm.sizeDelta.y);

            // The drag and Ctrl+scroll limits are half and one and a half times the scaled width.
            // For a 400-wide panel that gives 200 to 600.
            minWidth = uiRectTransForm.sizeDelta.x*0.5f;
            maxWidth = uiRectTransForm.sizeDelta.x*1.5f;

            // The drag handle gets the same range that Ctrl+scroll passes to PageViewScaleControl,
            // so both resize paths share one limit.
            uiDragResize.SetDragLimit(minWidth, maxWidth);

            // Runs last, after _btnAddNewPage has been found, because it sets that button's
            // localized tooltip.
            SetLanguage();
        }

        /// <summary>
        /// Undoes what OnEnter, Start and GotFocus set up, so the singletons stop calling into a
        /// panel that has exited.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            // The keyboard and clipboard responser registrations come from GotFocus. LostFocus
            // removes only the keyboard target, so these are dropped here.
            KeyboardGeneralControl.Instance.RemoveResponser(this);
            ClipboardResponControl.Instance.RemoveResponser(this);
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnPageAdded -= OnPageAdded;
            FileManager.Instance.OnPageRemoved -= OnRemovePage;
            FileManager.Instance.OnSwitchPageStart -= OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage -= OnSwitchPage;
            FileManager.Instance.OnPageMoved -= Instance_OnFileMovePage;
            FileManager.Instance.OnFileCloseCompeleted -= OnFileCloseCompeleted;
            FileManager.Instance.OnFileImportCompeleted -= OnFileImportCompeleted;
            // Window size and style handlers are registered in Start, not OnEnter, but are removed
            // here with the rest.
            WindowController.Instance.RemoveWndSizeChangedEvent(OnWindowSizeChanged);
            WindowController.Instance.OnWindowStyleChanged -= Instance_OnWindowStyleChanged;
            FocusControl.Instance.OnFocusChanged -= Instance_OnFocusChanged;
            // The tree control is still referenced here, so OnExit expects OnEnter to have run.
            _uilstPageView.onSelect.RemoveListener(OnSelectItem);
            _uilstPageView.onSelectAll.RemoveListener(OnSelectAllItem);
            _uilstPageView.onBeginDrag.RemoveListener(OnDragBegin);
            _uilstPageView.onEndDrag.RemoveListener(OnDragEnd);
            _uilstPageView.OnItemCreatedAction -= OnItemCreated;
            _uilstPageView.OnItemRemoveAction -= OnItemRemove;
            ClipboardPaste.Instance.OnPagePaste -= Instance_OnPagePaste;

            LOParseManager.Instance.OnParsePageInsertCompletedEvent -= OnParsePageInsertCompeleted;
            LOParseManager.Instance.OnParsePageCompletedEvent -= OnParsePageItemsCompleted;
            SceneTrackController.Instance.OnPageTrackChanged -= Instance_OnPageTrackChanged;
            PPTSceneController.Instance.OnSceneLoadStart -= OnPPTSceneLoadStart;
            PPTSceneController.Instance.OnSceneLoadCompleted -= OnPPTSceneLoadCompleted;
            PPTStateManager.Instance.OnStateTransitionChanged -= OnstateTransition;
            // The transition exit listener is the last of the OnEnter subscriptions to be removed.
            TransitionEffectComponent.Instance.OnTransitExitListener -= OnTransitExit;


            // The tween is completed before being dropped so it cannot touch the panel after exit.
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.RightClickUp, EMouseKey.LeftButton, OnMouseRightClickUp);
            
            if (tweenerPageView != null)
            {
                tweenerPageView.Pause();
                tweenerPageView.Kill(true);
                tweenerPageView = null;
            }
            tweenerPageView = null;
        }

        /// <summary>
        /// Snapshot and Ctrl+scroll listeners follow the enabled state, so a disabled panel neither
        /// captures thumbnails nor resizes on Ctrl+wheel.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // Snapshot requests are static events on SnapshotHelper, while start, completion and
            // camera-ready come from the SnapshotManager singleton.
            SnapshotHelper.SnapshotPageRequest += SnapshotHelper_SnapshotPageRequest;
            SnapshotManager.Instance.OnSnapshotStart += OnSnapshotStart;
            SnapshotManager.Instance.OnSnapshotCompeleted += OnSnapshotCompeleted;
            SnapshotManager.Instance.OnCameraReady += OnSnapshotCameraReady;
            // Scroll events feed OnGeneralMouseEventListener, which handles only Ctrl+wheel.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.Scroll, EMouseKey.ScrollAxis, OnGeneralMouseEventListener);
            // A slide interrupted by a disable is finished when the panel becomes active again.
            SetMoveOverState();
        }
        protected override void OnDisable()
        {
            // The base class runs before the unsubscribes, in the same order as OnEnable.
            base.OnDisable();
            SnapshotHelper.SnapshotPageRequest -= SnapshotHelper_SnapshotPageRequest;
            SnapshotManager.Instance.OnSnapshotStart -= OnSnapshotStart;
            SnapshotManager.Instance.OnSnapshotCompeleted -= OnSnapshotCompeleted;
            SnapshotManager.Instance.OnCameraReady -= OnSnapshotCameraReady;
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.Scroll, EMouseKey.ScrollAxis, OnGeneralMouseEventListener);
            // Finishing the slide here keeps the panel from being left halfway off screen while it
            // is disabled.
            SetMoveOverState();
        }

        /// <summary>
        /// Window events are hooked here, after OnEnter, and removed in OnExit.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            WindowController.Instance.RegisterWndSizeChangedEvent(OnWindowSizeChanged);
            WindowController.Instance.OnWindowStyleChanged += Instance_OnWindowStyleChanged;
                
            // Forces the bottom container to lay out now, so its size already matches the texts
            // and button set during OnEnter.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransBottomContainer);
        }

        /// <summary>
        /// Ctrl+wheel resizes the panel only while scrolling is in progress, and only over this
        /// panel or its children. Once a resize has started, the menu bar also counts. Open modals
        /// block it.
        /// </summary>
        private void OnGeneralMouseEventListener(MouseManager.ResonseInfo eventinfo)
        {
            // Either Control key counts. Without Ctrl the wheel just scrolls the thumbnail list.
            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
            {
                // Begin and end events of a scroll gesture carry no step to apply, so only the
                // middle events resize.
                if (!eventinfo.isEventEnd && !eventinfo.isEventBegin)
                {
                    // A zero delta would call SetTargetSize with the unchanged size, so it is
                    // skipped.
                    if (eventinfo.delta != Vector2.zero)
                    {
                        if (eventinfo.objTarget != null)
                        {
                            // Only pointers over UI objects are considered, so Ctrl+wheel over the
                            // 3D scene is left to other listeners.
                            if (eventinfo.objTarget.layer == LayerId.UI)
                            {
                                // Any open modal blocks resizing, even if the pointer is over this
                                // panel.
                                if (ModalProxy.Instance.Count == 0)
                                {
                                    if (eventinfo.objTarget.transform == transform || eventinfo.objTarget.transform.IsChildOf(transform)
                                        || (MouseScrollHelper.mouseScrollType == MouseScrollHelper.MouseScrollType.PageView && MouseInMenuBar(eventinfo.objTarget.transform)))
                                    {
                                        // Marks the gesture as belonging to this panel. Later
                                        // steps over the menu bar then keep resizing it instead of
                                        // being dropped.
                                        MouseScrollHelper.mouseScrollType = MouseScrollHelper.MouseScrollType.PageView;
                                        RectTransform uiRectTransForm = transform as RectTransform;
                                        // Each wheel step changes the width by five times its
                                        // vertical delta. A delta of 2 gives 10 units, clamped to
                                        // minWidth..maxWidth.
                                        float width = Mathf.Abs(eventinfo.delta.y) * 5;
                                        Vector2 size = uiRectTransForm.sizeDelta;
                                        // Scrolling down narrows the panel and scrolling up widens
                                        // it. If neither flag is set, the size is passed on
                                        // unchanged.
                                        if (eventinfo.isScrollDown)
                                        {
                                            size = uiRectTransForm.sizeDelta - new Vector2(width, 0);
                                            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_ScrollDown]);
                                        }

                                        else if (eventinfo.isScrollUp)
                                        {
                                            size = uiRectTransForm.sizeDelta + new Vector2(width, 0);
                                            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_ScrollUp]);
                                        }
                                        // The target size, not the current size, is handed over,
                                        // and PageViewScaleControl applies it to the panel.
                                        PageViewScaleControl.Instance.SetTargetSize(uiRectTransForm, size, minWidth, maxWidth);
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns false when the main dialog is not open, so the menu bar then never extends a
        /// resize.
        /// </summary>
        private bool MouseInMenuBar(Transform tran)
        {
            DlgMain dlgMain = UIManager.Instance.GetExistDlg<DlgMain>();
            if (dlgMain != null)
            {
                // The main dialog decides whether the transform belongs to its menu bar.
                return dlgMain.TransfromInMenuBar(tran);
            }
            return false;
        }

        private void Instance_OnPageTrackChanged(object sender, SceneTrackChangedEvent e)
        {
       
        }

        //切换场景开始的时候
        void OnPPTSceneLoadStart(string folder)
        {
            // Thumbnails are refreshed only while the panel is active in the hierarchy, so a
            // hidden panel does not redraw them.
            if (this.gameObject.activeInHierarchy)
            {
                if (_uilstPageView != null)
                {
                    _uilstPageView.RefreshThumbnail();
                }
            }
        }

        /// <summary>
        /// Thumbnails are refreshed at both the start and the end of a scene load, whether or not
        /// the load succeeded.
        /// </summary>
        void OnPPTSceneLoadCompleted(string name, bool isSuccess)
        {
            if (this.gameObject.activeInHierarchy)
            {
                if (_uilstPageView != null)
                {
                    _uilstPageView.RefreshThumbnail();
                }
            }
        }

        /// <summary>
        /// A state transition also refreshes thumbnails, under the same active-in-hierarchy check
        /// as scene loads.
        /// </summary>
        private void OnstateTransition(object sender, StateTransitionEventArgs e)
        {
            if (this.gameObject.activeInHierarchy)
            {
                if (_uilstPageView != null)
                {
                    _uilstPageView.RefreshThumbnail();
                }
            }

        }

        /// <summary>
        /// After a paste, only the pasted pages stay selected; the earlier multi-selection is
        /// cleared first.
        /// </summary>
        private void Instance_OnPagePaste(object sender, PagePasteEventArgs e)
        {
            // A null or empty paste leaves the current selection untouched, because the deselect
            // call sits inside this check.
            if (e.Pages != null && e.Pages.Count > 0)
            {
                if (_uilstPageView != null)
                {
                    // Only the multi-selection is cleared here, and each pasted page is then
                    // selected in turn.
                    _uilstPageView.DeselectMultiSelectItem();
                    for (int i = 0; i < e.Pages.Count; i++)
                    {
                        PageInstance page = e.Pages[i];
                        if (page != null)
                        {
                            // Pasted pages that have no item in the list yet are skipped.
                            UTreeData treeData = _uilstPageView.GetItemData(page);
                            if (treeData != null)
                            {
                                _uilstPageView.SelectItem(treeData, true, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The null check prevents a second slide from starting while one is running; the click is
        /// still counted in statistics.
        /// </summary>
        void OnBtnPageViewExpandClick()
        {
            // While a slide is running, the click is ignored apart from the statistic below.
            if (tweenerPageView == null)
            {
                // The panel's own RectTransform is what slides.
                RectTransform uiRectTransForm = transform as RectTransform;
                // The container is shown before sliding in, so its contents are visible during the
                // animation.
                ShowContainer(true);
                moveDirect = MoveDirect.Expand;
                // Expanding always aims for a local x of 0, which is also where SetMoveOverState
                // snaps an interrupted expand.
                moveTargetX = 0;
                // A half-second slide along local x. OnComplete clears the tween and swaps the
                // collapse and expand buttons.
                tweenerPageView = uiRectTransForm.DOLocalMoveX(moveTargetX, 0.5f).OnComplete(() =>
                {
                    moveDirect = MoveDirect.NoMove;
                    tweenerPageView = null;
                    // The collapse button comes back only when the slide has finished, so it
                    // cannot be clicked mid-slide.
                    EnablePageViewCollapse(true);
                    btnPageViewExpand.gameObject.SetActive(false);
                });
            }
            // Counted on every click, even when a slide was already running.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_Expand]);
        }

        void OnBtnPageViewCollapseClick()
        {
            // As with expanding, a click during a running slide only records the statistic.
            if (tweenerPageView == null)
            {
                RectTransform uiRectTransForm = transform as RectTransform;
                // The direction is recorded so SetMoveOverState can finish the collapse if it is
                // interrupted.
                moveDirect = MoveDirect.Collapse;
                // Collapsing slides the panel left by its own width, which moves it fully out of
                // view. The container is hidden only after the slide completes.
                moveTargetX = -uiRectTransForm.rect.width;
                // With a 400-wide panel the target is -400, so the panel ends fully to the left of
                // its start.
                tweenerPageView = uiRectTransForm.DOLocalMoveX(moveTargetX, 0.5f).OnComplete(() =>
                {
                    moveDirect = MoveDirect.NoMove;
                    tweenerPageView = null;
                    // The collapse button is hidden and the expand button shown only after the
                    // slide completes.
                    EnablePageViewCollapse(false);
                    btnPageViewExpand.gameObject.SetActive(true);
                    ShowContainer(false);
                });
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_Collapse]);
        }

        /// <summary>
        /// This forces any running collapse or expand to its end state, for example when the panel
        /// is enabled, disabled or resized. Kill(true) completes the tween rather than leaving it
        /// halfway.
        /// </summary>
        void SetMoveOverState()
        {
            // Pause and then Kill(true) end any running slide before the state below is applied.
            if (tweenerPageView != null)
            {
                tweenerPageView.Pause();
                tweenerPageView.Kill(true);
                tweenerPageView = null;
            }
            tweenerPageView = null;

            // The button and container state is set from the direction that was in progress.
            // NoMove leaves them unchanged.
            if (moveDirect == MoveDirect.Collapse)
            {
                EnablePageViewCollapse(false);
                // The expand button field is null until OnEnter finds it. This method also runs
                // from OnEnable, OnDisable and rect changes, so it is checked first.
                if (btnPageViewExpand != null)
                {
                    btnPageViewExpand.gameObject.SetActive(true);
                    ShowContainer(false);
                }
            }
            else if (moveDirect == MoveDirect.Expand)
            {
                EnablePageViewCollapse(true);
                if (btnPageViewExpand != null)
                {
                    btnPageViewExpand.gameObject.SetActive(false);
                    ShowContainer(true);
                }
            }
            if (transform != null)
            {
                // The position is snapped to the last target so an interrupted slide does not
                // leave the panel partly off screen.
                if (transform.localPosition.x != moveTargetX) //状态不一样
                {
                    transform.localPosition = new Vector3(moveTargetX, transform.localPosition.y, transform.localPosition.z);
                }
            }
            // Resetting to NoMove means a second call only re-snaps the position.
            moveDirect = MoveDirect.NoMove;
        }

        /// <summary>
        /// Toggles the whole body of the panel: background, list, bottom bar and resize handle. The
        /// collapse and expand buttons are not included, so the expand button stays usable while
        /// collapsed.
        /// </summary>
        void ShowContainer(bool show)
        {
            if (_contanerBG != null)
            {
                _contanerBG.enabled = show;
            }
            // The null-conditional calls let this run before OnEnter has found the child
            // transforms.
            _scrollViewTran?.gameObject.SetActive(show);
            _bottomTran?.gameObject.SetActive(show);
            _dragTargetTran?.gameObject.SetActive(show);
        }

        // 点击新增页按钮
        void OnBtnAddNewPageClick()
        {
            // The new page goes right after the current one. With CurrentPageIndex 2 it is created
            // at 3, and with -1 it goes to index 0.
            if (FileManager.Instance.CurrentFile != null) // 增加空白页
            {
                // This method does not touch the thumbnail list. Adding the new item is left to
                // the OnPageAdded handler.
                PageInstance page = FileManager.Instance.CreateBlankPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                if (page != null) // 记录操作
                {
                    // An undo step is recorded only when a page was actually created. This uses
                    // the single-page constructor, while the Return shortcut passes a one-item
                    // list.
                    UndoRedoPageAdd undoRedoPageAdd = new UndoRedoPageAdd(FileManager.Instance.CurrentFile, page);
                    UndoRedoManager.Instance.AddOperation(undoRedoPageAdd);
                }
            }
            // The add-page statistic is sent even when no file is open.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_AddNewPage]);
        }

        /// <summary>
        /// Public, so code outside the panel can show or hide the collapse button the same way the
        /// slide callbacks do.
        /// </summary>
        public void EnablePageViewCollapse(bool enable)
        {
            if (btnPageViewCollapse != null)
            {
                btnPageViewCollapse.gameObject.SetActive(enable);
            }
        }

        // 新一轮的右键菜单菜单展示
        private void OnMouseRightClickUp(MouseManager.ResonseInfo eventinfo)
        {
            // Only acts while this panel holds focus, since the listener is registered for the
            // whole app.
            if (FocusControl.Instance.CurrentFocus is PageViewList)
            {
                // The selected items are read first, so the menu can tell whether the click landed
                // on one of them.
                List<UTreeItem> items = _uilstPageView.GetSelectItem();
                // Stays true unless a selection menu is built below, in which case the generic
                // menu is skipped.
                bool isCountNeedCheck = true;
                bool isMouseClickInSelectedPreview = false; //鼠标是否在选中的缩略图上

                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        // IsChildOf is also true when the transform is the item itself, so a click
                        // directly on the item's root counts as inside it.
                        if (eventinfo.objTarget.transform.IsChildOf(items[i].transform)) // 当前点击的位置确实在已选择的目标上
                        {
                            isMouseClickInSelectedPreview = true;
                            break;
                        }
                    }

                    // A click inside the selection opens the selection menu. A click anywhere else
                    // in the panel falls through to the generic menu.
                    if (isMouseClickInSelectedPreview)
                    {
                        List<PageInstance> selectedPages = GetSelectedPages();
                        // Two or more selected pages. The entries are the same as in the
                        // single-page menu below and act on the whole selection.
                        if (selectedPages != null && selectedPages.Count > 1)
                        {
                            DlgContextMenu rightMenu3 = UIManager.Instance.Open<DlgContextMenu>();
                            List<MenuElement> menus3 = new List<MenuElement>();
                            menus3.Add(new MenuItemCopyPages(selectedPages));
                            menus3.Add(new MenuItemCutPages(selectedPages));
                            // The paste entry is always listed, and ClipboardCanUse only decides
                            // what the entry is constructed with.
                            if (ClipboardCanUse())
                            {
                                menus3.Add(new MenuItemPastePages(true));
                            }
                            else
                            {
                                menus3.Add(new MenuItemPastePages(false));
                            }
                            menus3.Add(new MenuItemSplitLine());

                            // The new-page entry is constructed with whether a file is open, and
                            // delete gets the selected pages.
                            menus3.Add(new MenuItemCreateNewPPTPage(FileManager.Instance.CurrentFile != null));
                            menus3.Add(new MenuItemDeletePages(selectedPages));
                            menus3.Add(new MenuItemSplitLine());

                            // Transition and background entries appear only in the selection
                            // menus, not in the generic one.
                            menus3.Add(new MenuItemOnTransition());
                            menus3.Add(new MenuItemChangeBackGround());
                            rightMenu3.CreateMenu(menus3);
                            isCountNeedCheck = false;
                        }
                        else if (selectedPages != null && selectedPages.Count == 1) // 单个选择了某个页面 (缩略图) 
                        {
                            DlgContextMenu rightMenu = UIManager.Instance.Open<DlgContextMenu>();
                            List<MenuElement> menus = new List<MenuElement>();
                            menus.Add(new MenuItemCopyPages(selectedPages));
                            menus.Add(new MenuItemCutPages(selectedPages));
                            if (ClipboardCanUse())
                            {
                                menus.Add(new MenuItemPastePages(true));
                            }
                            else
                            {
                                menus.Add(new MenuItemPastePages(false));
                            }
                            menus.Add(new MenuItemSplitLine());

                            menus.Add(new MenuItemCreateNewPPTPage(FileManager.Instance.CurrentFile != null));
                            menus.Add(new MenuItemDeletePages(selectedPages));
                            menus.Add(new MenuItemSplitLine());

                            menus.Add(new MenuItemOnTransition());
                            menus.Add(new MenuItemChangeBackGround());
                            rightMenu.CreateMenu(menus);
                            isCountNeedCheck = false;
                        }
                    }
                    else //过滤其他右键地方
                    {
                        isCountNeedCheck = true;
                    }
                }

                if (isCountNeedCheck)
                {
                    // Generic menu: copy and cut are built with false instead of a page list, and
                    // there are no delete, transition or background entries.
                    DlgContextMenu rightMenu2 = UIManager.Instance.Open<DlgContextMenu>();
                    List<MenuElement> menus2 = new List<MenuElement>();
                    menus2.Add(new MenuItemCopyPages(false));
                    menus2.Add(new MenuItemCutPages(false));
                    if (ClipboardCanUse())
                    {
                        menus2.Add(new MenuItemPastePages(true));
                    }
                    else
                    {
                        menus2.Add(new MenuItemPastePages(false));
                    }
                    menus2.Add(new MenuItemSplitLine());
                    // Creating a page is offered whenever the panel has focus, and the entry is
                    // constructed with whether a file is open.
                    menus2.Add(new MenuItemCreateNewPPTPage(FileManager.Instance.CurrentFile != null));
                    rightMenu2.CreateMenu(menus2);
                }
            }
        }

        /// <summary>
        /// Paste is enabled when the clipboard is non-empty and either the current file already has
        /// pages or the clipboard holds PageData. With no file or an empty file, only page data
        /// counts.
        /// </summary>
        private bool ClipboardCanUse()
        {
            // An empty clipboard always disables paste, whatever file is open.
            if (ClipboardManager.Instance.IsClipboardEmpty())
            {
                return false;
            }
            else
            {
                // When the current file has pages, any non-empty clipboard content counts as
                // pasteable.
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
                {
                    return true;
                }
                else
                {
                    // Without pages to paste beside, only typed PageData content counts, read
                    // through the generic clipboard query.
                    List<PageData> datas = ClipboardManager.Instance.GetClipboardContent<PageData>();
                    if (datas != null && datas.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// 刷新缩略图
        public void RefreshPageView()
        {
            // With no current file nothing happens at all. Clearing on close is done by
            // OnFileCloseCompeleted.
            if (FileManager.Instance.CurrentFile != null)
            {
                // The list is always rebuilt from scratch, so no stale items survive a file
                // switch.
                _uilstPageView.ClearItems();

                int count = FileManager.Instance.CurrentFile.PageCount;
                if (count > 0)
                {
                    // Pages are appended in file order, index 0 to count-1, so item positions
                    // equal file indexes.
                    for (int i = 0; i < count; i++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                        UTreeItem item = _uilstPageView.AddItem(null, page);
                    }

                    // The layout is rebuilt before scrolling so the item's position is already
                    // final.
                    _uilstPageView.RebuildLayout();
                    // The current page is selected and scrolled into view only if it has an item.
                    UTreeItem treeItem = _uilstPageView.GetTreeItem(FileManager.Instance.CurrentFile.CurrentPage);
                    if (treeItem != null)
                    {
                        _uilstPageView.SelectItem(FileManager.Instance.CurrentFile.CurrentPage);
                        _uilstPageView.ScrollToItem(treeItem.transform as RectTransform);
                    }
                }
                // Thumbnails and numbers are refreshed even when the file has no pages.
                _uilstPageView.RefreshThumbnail();
                _uilstPageView.RefreshNumber();
            }
        }

        /// <summary>
        /// Selecting a thumbnail switches the current page of the current file, and the
        /// selection-changed event fires even when no page is found.
        /// </summary>
        private void OnSelectItem(UIDragItem item)
        {
            // Without a current file nothing is switched, but listeners are still notified and the
            // statistic is still counted.
            if (FileManager.Instance.CurrentFile != null)
            {
                PageViewItem pageViewItem = item as PageViewItem;
                if (pageViewItem != null && pageViewItem.treeData != null && pageViewItem.treeData.data != null)
                {
                    // Only items whose tree data holds a PageInstance can switch the page.
                    PageInstance page = pageViewItem.treeData.data as PageInstance;
                    if (page != null)
                    {
                        // The switch goes through FileManager, which raises OnSwitchPage, and the
                        // index text is refreshed there.
                        FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                    }
                }
            }
            // PageSelection listeners are told after the page switch, so they see the new current
            // page.
            PageSelection pageSelection = DependencyInjection.Container.Resolve<PageSelection>();
            pageSelection.InvokePageSelectChanged();

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_Select]);
        }

        /// <summary>
        /// Select-all does not change the current page. It only tells PageSelection listeners that
        /// the selection changed.
        /// </summary>
        private void OnSelectAllItem()
        {
            PageSelection pageSelection = DependencyInjection.Container.Resolve<PageSelection>();
            pageSelection.InvokePageSelectChanged();
        }

        /// <summary>
        /// The begin indexes are positions in the file, taken before the drop. The end indexes are
        /// list positions after the drop. Both lists follow the order of dragTreeData, and MovePage
        /// and the undo step pair them by position.
        /// </summary>
        private void OnDragBegin(List<UTreeData> dragTreeData)
        {
            // Clearing both lists here means a drag never reuses indexes from the drag before it.
            listDragBeginIndexs.Clear();
            listDragEndIndexs.Clear();
            if (dragTreeData != null && dragTreeData.Count > 0)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    for (int i = 0; i < dragTreeData.Count; i++)
                    {
                        // Pages that the file cannot find (a negative index) are skipped, so the
                        // begin list can be shorter than the dragged data.
                        int index = FileManager.Instance.GetPageIndex(FileManager.Instance.CurrentFile, dragTreeData[i].data as PageInstance);
                        if (index >= 0)
                        {
                            listDragBeginIndexs.Add(index);
                        }
                    }
                }
            }
        }

        private void OnDragEnd(List<UTreeData> dragTreeData, UTreeData willReplaceTreeData, UIListTreeCtrl.DragItemStatus dragItemStatus)
        {
            // End indexes are read after the tree control has moved the items, so they are the
            // drop positions.
            listDragEndIndexs.Clear();
            if (dragTreeData != null && dragTreeData.Count > 0)
            {
                List<PageInstance> pages = new List<PageInstance>();
                for (int i = 0; i < dragTreeData.Count; i++)
                {
                    // Entries without PageInstance data are skipped, so pages and end indexes stay
                    // the same length unless an index lookup fails.
                    if (dragTreeData[i].data != null && dragTreeData[i].data is PageInstance)
                    {
                        PageInstance page = dragTreeData[i].data as PageInstance;
                        pages.Add(page);
                        // With three items dropped at the top of the list, this gives 0, 1 and 2,
                        // in dragTreeData order.
                        int index = _uilstPageView.GetTreeItemIndexByTreeData(page);
                        if (index >= 0)
                        {
                            listDragEndIndexs.Add(index);
                        }
                    }
                }

                if (pages.Count > 0)
                {
                    // An undo step is recorded only when the file actually accepted the move.
                    bool result = FileManager.Instance.MovePage(FileManager.Instance.CurrentFile, pages, listDragBeginIndexs, listDragEndIndexs);
                    if (result)
                    {
                        UndoRedoPageMove undoRedoPageMove = new UndoRedoPageMove(FileManager.Instance.CurrentFile, pages, listDragBeginIndexs, listDragEndIndexs);
                        UndoRedoManager.Instance.AddOperation(undoRedoPageMove);
                        // Numbers are refreshed only after a successful file move, so the labels
                        // follow the file's new order.
                        _uilstPageView.RefreshNumber();
                        RefreshCurrentPageIndexShow();
                    }
                }
            }
            // The list's VerticalLayoutGroup is switched back on after every drag end, whether or
            // not a move happened.
            VerticalLayoutGroup layoutGroup = willReplaceTreeData.treeItem.transform.parent.GetComponent<VerticalLayoutGroup>();
            layoutGroup.enabled = true;
            // A reorder is counted on every drag end, including drops that moved nothing.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ThumbnailsBar_Reorder]);
        }


        private void OnPageAdded(object sender, PageAddEventArgs e)
        {
            // Events for files other than the one shown are ignored, and so is the index text
            // refresh.
            if (FileManager.Instance.CurrentFile != null && e.File == FileManager.Instance.CurrentFile)
            {
                // e.Pages and e.Indexs are read side by side, so the i-th page goes to the i-th
                // index.
                List<PageInstance> pages = e.Pages;
                if (pages != null && pages.Count > 0)
                {
                    for (int i = 0; i < pages.Count; i++)
                    {
                        PageInstance page = pages[i];
                        if (page != null)
                        {
                            UTreeItem treeItem = _uilstPageView.AddItem(null, page);
                            // AddItem always appends the item. When the event's index is not the
                            // last slot, the item is moved to that index. For example, with 5
                            // items after the add and index 2, it is removed from the end and
                            // inserted at position 2.
                            if (e.Indexs[i] < _uilstPageView.TreeRootList.Count - 1)// 如果不是添加在尾部就需要重新排序
                            {
                                // The item is placed straight into TreeRootList. With pages added
                                // at 2 and 3 to four items, the first is appended as the 5th and
                                // moved to 2, then the second is appended as the 6th and moved to
                                // 3.
                                _uilstPageView.TreeRootList.Remove(treeItem.treeData);
                                _uilstPageView.TreeRootList.Insert(e.Indexs[i], treeItem.treeData);
                                // ChangeData tells the control its data order changed after
                                // TreeRootList was edited directly.
                                _uilstPageView.ChangeData();
                            }
                        }
                    }
                    // Layout and numbers are updated once, after all pages are placed, not after
                    // each one.
                    _uilstPageView.RebuildLayout();
                    _uilstPageView.RefreshNumber();
                }
                // Runs even when the page list was empty, because the count may still have
                // changed.
                RefreshCurrentPageIndexShow();
            }
        }

        /// <summary>
        /// e.Indexs refer to positions before the removal. The selection that follows prefers the
        /// item just after the highest removed index, then the one just before the lowest, then the
        /// first item.
        /// </summary>
        private void OnRemovePage(object sender, PageRemoveEventArgs e)
        {
            // A removal in another file leaves the list untouched.
            if (e.File == FileManager.Instance.CurrentFile)
            {
                // All indexes are read before any item is removed, so they match the list as it
                // was.
                List<int> indexs = e.Indexs;
                if (indexs != null && indexs.Count > 0)
                {
                    // Min and max start from the first index. For removed indexes {3,1,4}: min 1,
                    // max 4, so item 5 is selected if it exists, otherwise item 0.
                    int minIndex = 0;
                    int maxIndex = 0;
                    List<UTreeData> needRemoveDatas = new List<UTreeData>();
                    for (int i = 0; i < indexs.Count; i++)
                    {
                        if (i == 0)
                        {
                            minIndex = indexs[i];
                            maxIndex = indexs[i];
                        }
                        if (minIndex > indexs[i])
                        {
                            minIndex = indexs[i];
                        }
                        if (maxIndex < indexs[i])
                        {
                            maxIndex = indexs[i];
                        }

                        // Data is collected first and removed afterwards. Removing by index inside
                        // the loop would shift the positions of later indexes.
                        UTreeData item = _uilstPageView.GetTreeData(indexs[i]);
                        if (item != null)
                        {
                            needRemoveDatas.Add(item);
                        }
                    }
                    // The item to select is resolved before any removal, while the indexes still
                    // match the list.
                    UTreeData needShowData = null;
                    // The item after the removed block is preferred, so the selection moves
                    // forward past the deleted pages.
                    if (maxIndex + 1 < _uilstPageView.TreeRootList.Count)
                    {
                        needShowData = _uilstPageView.GetTreeData(maxIndex + 1);
                    }
                    if (needShowData == null)
                    {
                        if ((minIndex - 1) < _uilstPageView.TreeRootList.Count)
                        {
                            needShowData = _uilstPageView.GetTreeData(minIndex - 1);
                        }
                    }
                    if (needShowData == null)
                    {
                        if (_uilstPageView.TreeRootList.Count > 0)
                        {
                            needShowData = _uilstPageView.GetTreeData(0);
                        }
                    }

                    // Items are removed by data, not by index, so their order within
                    // needRemoveDatas does not matter.
                    if (needRemoveDatas.Count > 0)
                    {
                        for (int i = 0; i < needRemoveDatas.Count; i++)
                        {
                            _uilstPageView.RemoveItem(needRemoveDatas[i]);
                        }
                        // Numbers are refreshed so the remaining thumbnails count from 1 again
                        // without gaps.
                        _uilstPageView.RefreshNumber();
                    }
                    if (needShowData != null)
                    {
                        // The chosen item is selected in the list. Whether that switches the
                        // current page is left to the tree control and its select handler.
                        _uilstPageView.SelectItem(needShowData, false, false);
                    }
                }
                // The index text is refreshed even when no indexes came with the event.
                RefreshCurrentPageIndexShow();
            }
        }

        private void OnSwitchPageStart(object sender, PageSwitchEventArgs e)
        {
        }

        /// <summary>
        /// Keeps the list selection on the file's current page whenever FileManager switches pages,
        /// whoever asked for the switch.
        /// </summary>
        private void OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile && FileManager.Instance.CurrentFile != null)
            {
                if (_uilstPageView != null)
                {
                    _uilstPageView.SelectItem(FileManager.Instance.CurrentFile.CurrentPage);
                }
            }
            // Refreshes the index text on every switch, including switches in other files.
            RefreshCurrentPageIndexShow();
        }

        /// <summary>
        /// Applies page moves reported by FileManager to the list, using the before and after
        /// indexes the event carries.
        /// </summary>
        private void Instance_OnFileMovePage(object sender, PageMoveEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                if (e.PageMoveInfos != null && e.PageMoveInfos.Count > 0)
                {
                    if (_uilstPageView != null)
                    {
                        int preIndex = 0;
                        int targetIndex = 0;
                        List<UTreeData> treeDatas = new List<UTreeData>();
                        List<int> preIndexs = new List<int>();
                        List<int> targetIndexs = new List<int>();
                        for (int i = 0; i < e.PageMoveInfos.Count; i++)
                        {
                            PageMoveInfo pageMoveInfo = e.PageMoveInfos[i];
                            PageInstance page = pageMoveInfo.Page;
                            preIndex = pageMoveInfo.PreIndex;
                            targetIndex = pageMoveInfo.TargetIndex;
                            // Pages with no item are skipped, and the three lists are filled
                            // together so they stay aligned by position.
                            UTreeData data = _uilstPageView.GetTreeData(page);
                            if (data != null)
                            {
                                treeDatas.Add(data);
                                preIndexs.Add(preIndex);
                                targetIndexs.Add(targetIndex);
                            }
                        }
                        // All moves are applied in one call, with each data item's previous and
                        // target index paired by position.
                        _uilstPageView.ChangeItemOrder(treeDatas, preIndexs, targetIndexs);
                        _uilstPageView.RefreshNumber();

                        // If the current page was one of the moved pages, it is scrolled into view
                        // at its new position.
                        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                        {
                            UTreeItem needScrollItem = null;
                            for (int i = 0; i < treeDatas.Count; i++)
                            {
                                // Only the first match matters, because the current page can
                                // appear at most once among the moved pages.
                                if (treeDatas[i] != null && treeDatas[i].data == FileManager.Instance.CurrentFile.CurrentPage)
                                {
                                    needScrollItem = _uilstPageView.GetTreeItem(treeDatas[i]);
                                    break;
                                }
                            }
                            if (needScrollItem != null)
                            {
                                _uilstPageView.ScrollToItem(needScrollItem.transform as RectTransform);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A file switch rebuilds the whole list, then updates the index text and the add button
        /// for the new file.
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            RefreshPageView();
            RefreshCurrentPageIndexShow();
            _btnAddNewPage.interactable = FileManager.Instance.CurrentFile != null;
        }

        /// <summary>
        /// Closing the shown file clears the list and disables adding; closing any other file
        /// re-enables it.
        /// </summary>
        private void OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                // Only the list is cleared here. The index text keeps its old value until the next
                // refresh.
                _uilstPageView.ClearItems();
                _btnAddNewPage.interactable = false;
            }
            else
            {
                // Closing a file that is not shown means another file is still current, so adding
                // is allowed again.
                _btnAddNewPage.interactable = true;
            }
        }

        /// <summary>
        /// After an import, the file's current page is selected, or the first item when there is
        /// none.
        /// </summary>
        private void OnFileImportCompeleted(object sender, FileImportCompeletedEventArgs e)
        {
            if (_uilstPageView != null)
            {
                // A CurrentPageIndex of -1 means no page is current, so the first item is
                // selected.
                _uilstPageView.SelectItem(FileManager.Instance.CurrentFile.CurrentPageIndex == -1 ? 0 : FileManager.Instance.CurrentFile.CurrentPageIndex);
            }
        }

        /// <summary>
        /// Only pages in the current file with a visible, active thumbnail are captured. Requests
        /// for off-screen thumbnails are dropped.
        /// </summary>
        private void SnapshotHelper_SnapshotPageRequest(object sender, SnapshotPageRequestEventArgs e)
        {
            // Pages without a root object cannot be rendered, so those requests are dropped.
            if (e.Page != null && e.Page.Root != null)
            {
                //只有添加的过的page才会截图
                if (FileManager.Instance.ContainPage(FileManager.Instance.CurrentFile, e.Page))
                {
                    // A page that belongs to the file but has no item yet is also skipped.
                    UTreeItem treeItem = _uilstPageView.GetTreeItem(e.Page);
                    if (treeItem != null)
                    {
                        //只有可视区域才需要截图
                        if (treeItem.IsVisiable && treeItem.gameObject.activeInHierarchy)          //只有当前在激活的状态下才需要截图
                        {
                            // Immediate requests bypass the delay. Otherwise a positive DelayTime
                            // defers the capture.
                            if (!e.IsImmediately)
                            {
                                // With DelayTime 0.5 the capture is deferred by that amount; zero
                                // or less captures through the normal path right away.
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
        }

        /// <summary>
        /// The snapshot is applied only if the page still belongs to the current file and its item
        /// is active. Unused assets are unloaded after each applied texture.
        /// </summary>
        private void SetSnapShot(SnapshotEventArgs args)
        {
            // The page is found from the snapshot's target GameObject, so snapshots of objects
            // that are not pages are ignored.
            PageInstance page = FileManager.Instance.GetPage(args.Target as GameObject);
            if (page != null)
            {
                // A page that left the current file while it was being captured is not applied.
                if (FileManager.Instance.ContainPage(FileManager.Instance.CurrentFile, page))
                {
                    PageViewItem item = _uilstPageView.GetTreeItem(page) as PageViewItem;
                    if (item != null && item.gameObject.activeInHierarchy)
                    {
                        // The texture is set on the existing item. No item is created for it.
                        item.SetSnapshot(args.Texture);

                        AssetUnloadHelper.UnloadUnusedAssets();
                    }
                }
            }
        }

        /// <summary>
        /// Before a page is snapshotted, every other page of the current file moves to
        /// LayerId.NoSnapshotLayer so only the target page shows up in the capture. The original
        /// layers are kept in dicPageLayerCache, and OnSnapshotCompeleted restores them.
        /// </summary>
        private void OnSnapshotStart(object sender, SnapshotEventArgs e)
        {
            // Nothing is hidden when the target is not a page, but OnSnapshotCompeleted still
            // restores and clears the cache.
            PageInstance targetPage = FileManager.Instance.GetPage(e.Target as GameObject);
            if (targetPage != null)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    // Every page of the current file except the target is visited, whether or not
                    // it is currently shown.
                    for (int i = 0; i < FileManager.Instance.CurrentFile.PageCount; i++)
                    {
                        PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, i);
                        if (page != targetPage)
                        {
                            // Pages without a root are skipped and never enter the cache.
                            if (page.Root != null)
                            {
                                // GetGameObjectLayer and SetGameObjectLayer both walk GetChildren,
                                // so the cached objects are exactly the ones whose layer changes:
                                // the root and its active descendants.
                                Dictionary<GameObject, int> gameObjects = GetGameObjectLayer(page.Root);
                                if (gameObjects != null)
                                {
                                    foreach (GameObject go in gameObjects.Keys)
                                    {
                                        // The indexer overwrites an existing entry instead of
                                        // throwing, so an object cached twice keeps its latest
                                        // layer rather than failing the whole loop.
                                        dicPageLayerCache[go] = gameObjects[go];
                                    }
                                }
                                SetGameObjectLayer(page.Root, LayerId.NoSnapshotLayer);
                            }
                        }
                    }

                    // A target page that is not the current page is activated only for the
                    // capture; OnSnapshotCompeleted deactivates it again.
                    if (FileManager.Instance.CurrentFile.CurrentPage != targetPage)
                    {
                        // Activating the target lets its objects be rendered by the snapshot
                        // camera even when another page is current.
                        targetPage.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// For a page other than the current one, word clouds are pointed at the snapshot camera
        /// and re-laid out so they face that camera in the thumbnail.
        /// </summary>
        private void OnSnapshotCameraReady(object sender, SnapshotEventArgs e)
        {
            // Only acts when the camera-ready event targets a page.
            PageInstance targetPage = FileManager.Instance.GetPage(e.Target as GameObject);
            if (targetPage != null)
            {
                // The current page already faces the main camera, so its word clouds are left
                // alone.
                if (FileManager.Instance.CurrentFile.CurrentPage != targetPage)
                {
                    // The word cloud camera is global. OnSnapshotCompeleted sets it back to the
                    // main camera after every snapshot.
                    WordCloudUtility.SetCamera(e.Camera);

                    for (int i = 0; i < targetPage.ListItems.Count; i++)
                    {
                        // Only ItemWordCloud items need refreshing; the other items of the page
                        // are skipped.
                        if (targetPage.ListItems[i] is ItemWordCloud)
                        {
                            (targetPage.ListItems[i] as ItemWordCloud).RefreshTransfrom();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters here. The texture is applied first, then the current page is
        /// reactivated and a non-current target is hidden again, then layers are restored and the
        /// cache is emptied so the next snapshot starts clean, and finally word clouds go back to
        /// the main camera.
        /// </summary>
        private void OnSnapshotCompeleted(object sender, SnapshotEventArgs e)
        {
            // The texture is applied before the pages and layers change back, while the target
            // still counts as part of the current file.
            SetSnapShot(e);

            PageInstance targetPage = FileManager.Instance.GetPage(e.Target as GameObject);
            if (targetPage != null)
            {
                if (FileManager.Instance.CurrentFile != null)
                {
                    if (FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        // The current page is reactivated unconditionally, so it is shown after
                        // any capture.
                        FileManager.Instance.CurrentFile.CurrentPage.SetActive(true);
                    }
                    if (FileManager.Instance.CurrentFile.CurrentPage != targetPage)
                    {
                        // The target is hidden again only when it is not the current page, which
                        // undoes the activation in OnSnapshotStart.
                        targetPage.SetActive(false);
                    }
                }
            }

            // This runs even when the target page is not found, so layers changed in
            // OnSnapshotStart are always put back.
            RevertGameObjectLayer(dicPageLayerCache);
            // Clearing after restoring stops one snapshot's layers from being restored again after
            // the next one.
            dicPageLayerCache.Clear();
            // Set back to the main camera even when OnSnapshotCameraReady never changed it.
            WordCloudUtility.SetCamera(CameraManager.MainCamera);
        }

        /// <summary>
        /// The result maps the root and all its descendants to their current layer. An exception is
        /// logged and whatever was gathered so far is returned.
        /// </summary>
        private Dictionary<GameObject, int> GetGameObjectLayer(GameObject gameObject)
        {
            // The dictionary is created before the try block, so the caller always gets a
            // dictionary, possibly empty.
            Dictionary<GameObject, int> dicLayer = new Dictionary<GameObject, int>();
            try
            {
                // A null root gives an empty dictionary, and the caller then caches nothing for
                // that page.
                if(gameObject != null)
                {
                    int layerId = gameObject.layer;
                    // The root is added with Add, before any child, so it cannot collide with an
                    // earlier key; the children use the indexer.
                    dicLayer.Add(gameObject, layerId);
                    List<GameObject> children = GetChildren(gameObject.transform);
                    if (children != null)
                    {
                        if (children.Count > 0)
                        {
                            for (int i = 0; i < children.Count; i++)
                            {
                                dicLayer[children[i]] = children[i].layer;
                            }
                        }
                    }
                }
            }
            catch(Exception e)
            {
                LogHelper.LogError(e);
            }
            return dicLayer;
        }

        /// <summary>
        /// Returns null only for a null transform. Otherwise it returns a list, empty when there
        /// are no active descendants.
        /// </summary>
        private List<GameObject> GetChildren(Transform tran)
        {
            List<GameObject> result = null;
            if (tran != null)
            {
                result = new List<GameObject>();
                // GetComponentsInChildren also returns the root's own Transform, so it is filtered
                // out below. With the default argument, inactive descendants are not returned
                // either.
                Transform[] trans = tran.GetComponentsInChildren<Transform>();
                // Each descendant is added once, in the order GetComponentsInChildren returns
                // them.
                Array.ForEach(trans, x => {
                    if (x != tran)
                    {
                        result.Add(x.gameObject);
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// containChildren = false changes only the root. Errors are logged, not rethrown.
        /// </summary>
        private void SetGameObjectLayer(GameObject gameObject, int layerId, bool containChildren = true)
        {
            try
            {
                if (gameObject != null)
                {
                    // The root's layer is set first, so when containChildren is false only the
                    // root changes.
                    gameObject.layer = layerId;
                    if (containChildren)
                    {
                        // Uses the same GetChildren walk as GetGameObjectLayer, so it covers the
                        // same objects that were cached.
                        List<GameObject> children = GetChildren(gameObject.transform);
                        if (children != null)
                        {
                            if (children.Count > 0)
                            {
                                for (int i = 0; i < children.Count; i++)
                                {
                                    children[i].layer = layerId;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        /// <summary>
        /// A null or empty dictionary does nothing. Otherwise every cached object gets its stored
        /// layer back.
        /// </summary>
        private void RevertGameObjectLayer(Dictionary<GameObject, int> dicGameObjectLayer)
        {
            if (dicGameObjectLayer != null && dicGameObjectLayer.Count > 0)
            {
                foreach (GameObject go  in dicGameObjectLayer.Keys)
                {
                    go.layer = dicGameObjectLayer[go];
                }
            }
        }

        /// <summary>
        /// Keys are ignored while a thumbnail drag is running, so shortcuts cannot reorder or
        /// delete pages mid-drag.
        /// </summary>
        private void OnKeyboardEventListener(KeyboardManager.ResonseInfo eventinfo)
        {
            // An event without key data is ignored.
            if (eventinfo != null && eventinfo.keys != null)
            {
                if (_uilstPageView.isDragging)
                {
                    return;
                }

                // The shortcuts are checked in this order and only the first match is handled, so
                // one event triggers at most one action.
                if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SelectAll, eventinfo))
                {
                    // Select-all works only when the control allows multi-select, but the
                    // statistic is counted either way.
                    if (_uilstPageView.EnableMultiselect)
                    {
                        _uilstPageView.SelectAll();
                    }
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_A_Page]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Copy, eventinfo))
                {
                    // Copies the current selection. An empty selection gives an empty list, and
                    // ClipboardCopy decides what that means.
                    List<PageInstance> pages = GetSelectedPages();
                    ClipboardCopy.Instance.CopyPages(pages);
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_C]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Paste, eventinfo))
                {
                    // An active image cut is confirmed before pasting, so the paste does not land
                    // while the cut is still open.
                    if (DependencyInjection.Container.Resolve<ImageCutEditController>().IsImageCutMode)
                    {
                        DependencyInjection.Container.Resolve<ImageCutEditController>().ConfirmCut(ImageCutEditController.CutOperateType.None, true);
                    }

                    // Pasting goes through ClipboardManager. Selecting the pasted pages happens in
                    // Instance_OnPagePaste when ClipboardPaste reports them.
                    ClipboardManager.Instance.InvokePaste();
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_V]);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Cut, eventinfo))
                {
                    // Cut uses the same selection as copy, and unlike copy no statistic is sent.
                    List<PageInstance> pages = GetSelectedPages();
                    ClipboardCopy.Instance.CutPages(pages);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Undo, eventinfo))
                {
                    // Undo and redo act on the shared UndoRedoManager, not just on page
                    // operations.
                    UndoRedoManager.Instance.Undo();
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Redo, eventinfo))
                {
                    UndoRedoManager.Instance.Redo();
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Delete, eventinfo))
                {
                    //只处理PageView中的页面删除
                    List<PageInstance> pages = GetSelectedPages();
                    // Needs a file and at least one selected page. Otherwise the key does nothing.
                    if (FileManager.Instance.CurrentFile != null && pages != null && pages.Count > 0)
                    {
                        // The delete is recorded as an undo step before RemovePage runs. Removal
                        // then raises OnPageRemoved, which updates the list.
                        List<UndoRedoOperation> undoRedoOperations = new List<UndoRedoOperation>();
                        UndoRedoPageDelete undoRedoPageDelete = new UndoRedoPageDelete(FileManager.Instance.CurrentFile, pages);
                        undoRedoOperations.Add(undoRedoPageDelete);
                        // The single delete is wrapped in a multi-operation, so undo treats it as
                        // one step.
                        UndoRedoMultiOperations undoRedoMultiOperations = new UndoRedoMultiOperations(undoRedoOperations); // 记录操作
                        UndoRedoManager.Instance.AddOperation(undoRedoMultiOperations);
                        FileManager.Instance.RemovePage(FileManager.Instance.CurrentFile, pages);
                    }
                }

                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.Return, eventinfo))
                {
                    // Return adds a blank page after the current one, like the add button, but
                    // only when a page was created are the undo step and both statistics recorded.
                    if (FileManager.Instance.CurrentFile != null) // 增加空白页
                    {
                        PageInstance page = FileManager.Instance.CreateBlankPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                        if (page != null) // 记录操作
                        {
                            List<PageInstance> pages = new List<PageInstance>();
                            pages.Add(page);
                            UndoRedoPageAdd undoRedoPageAdd = new UndoRedoPageAdd(FileManager.Instance.CurrentFile, pages);
                            UndoRedoManager.Instance.AddOperation(undoRedoPageAdd);
                            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_M]);
                            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Next_PageOrAnimation]);
                        }
                    }
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ChangePageOrderUp, eventinfo))
                {
                    // Moving needs a current page as well as a selection. Otherwise only the
                    // statistic below is sent.
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null) {
                        List<UTreeItem> selectedItems = _uilstPageView.GetSelectItem();
                        if(selectedItems != null)
                        {
                            if(selectedItems.Count > 0)
                            {
                                // The search starts from the last selected item, not from the
                                // topmost one.
                                UTreeItem uTreeItem = _uilstPageView.GetLastSelectItem();
                                int uTreeItemIndex = _uilstPageView.GetTreeItemIndexByTreeItem(uTreeItem);
                                if (uTreeItemIndex >= 0)
                                {
                                    // The search walks upward from the last selected item to the
                                    // nearest item that is not selected; the selection is placed
                                    // before it. If every earlier item is selected, nothing moves.
                                    int willTreeItemIndex = uTreeItemIndex;
                                    UIDragItem willTreeItem = null;
                                    // Items 0 to 5 with {2,3} selected and 3 last: index 2 is
                                    // selected and skipped, index 1 is not, so the selection goes
                                    // before item 1.
                                    while ((willTreeItemIndex = willTreeItemIndex - 1) >= 0)
                                    {
                                        UIDragItem tempUiDragItem = _uilstPageView.GetTreeItem(willTreeItemIndex) as UIDragItem;
                                        if (tempUiDragItem != null && !selectedItems.Contains(tempUiDragItem))
                                        {
                                            willTreeItem = tempUiDragItem;
                                            break;
                                        }
                                    }
                                    if(willTreeItem != null)
                                    {
                                        // Indexes are read before and after ChangeItemOrder, in
                                        // the same data order, so the file move and the undo step
                                        // get matching before and after positions.
                                        List<UTreeData> datas = _uilstPageView.GetSelectItemData();
                                        List<PageInstance> pages = new List<PageInstance>();
                                        List<int> preIndexs = new List<int>();
                                        bool result = false;
                                        // Non-page data is skipped, so pages and preIndexs stay
                                        // the same length unless an index lookup fails.
                                        for (int i = 0; i < datas.Count; i++)
                                        {
                                            if (datas[i].data != null && datas[i].data is PageInstance)
                                            {
                                                PageInstance page = datas[i].data as PageInstance;
                                                pages.Add(page);
                                                int index = _uilstPageView.GetTreeItemIndexByTreeData(page);
                                                if (index >= 0)
                                                {
                                                    preIndexs.Add(index);
                                                }
                                            }
                                        }
                                        // The list is reordered first, and the file is reordered
                                        // from the resulting list positions.
                                        result = _uilstPageView.ChangeItemOrder(datas, willTreeItem, UIListTreeCtrl.DragItemStatus.SameLevelPrev);
                                        if (result)
                                        {
                                            List<int> nowIndexs = new List<int>(); 
                                            
                                            for (int i = 0; i < datas.Count; i++)
                                            {
                                                if (datas[i].data != null && datas[i].data is PageInstance)
                                                {
                                                    PageInstance page = datas[i].data as PageInstance;
                                                    int index = _uilstPageView.GetTreeItemIndexByTreeData(page);
                                                    if (index >= 0)
                                                    {
                                                        nowIndexs.Add(index);
                                                    }
                                                }
                                            }

                                            // The file is reordered with the same pages and the
                                            // paired before and after positions, just as a drag
                                            // end does.
                                            result = FileManager.Instance.MovePage(FileManager.Instance.CurrentFile, pages, preIndexs, nowIndexs);
                                            if (result)
                                            {
                                                // An undo step is recorded only when the file
                                                // accepted the move.
                                                UndoRedoPageMove undoRedoPageMove = new UndoRedoPageMove(FileManager.Instance.CurrentFile, pages, preIndexs, nowIndexs);
                                                UndoRedoManager.Instance.AddOperation(undoRedoPageMove);
                                                // Unlike a drag, the keyboard move also refreshes
                                                // thumbnails, along with the numbers and the index
                                                // text.
                                                _uilstPageView.RefreshThumbnail();
                                                _uilstPageView.RefreshNumber();
                                                RefreshCurrentPageIndexShow();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The statistic is sent on every Up shortcut, even when nothing moved.
                    Dictionary<string, string> data1 = new Dictionary<string, string>();
                    data1.Add("OperateType", "Up");
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_UpDown], data1);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.ChangePageOrderDown, eventinfo))
                {
                    // The same rules as moving up apply: a file, a current page and a selection
                    // are needed.
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                    {
                        List<UTreeItem> selectedItems = _uilstPageView.GetSelectItem();
                        if (selectedItems != null)
                        {
                            if (selectedItems.Count > 0)
                            {
                                UTreeItem uTreeItem = _uilstPageView.GetLastSelectItem();
                                int uTreeItemIndex = _uilstPageView.GetTreeItemIndexByTreeItem(uTreeItem);
                                if (uTreeItemIndex >= 0)
                                {
                                    // This mirrors the upward case: the search finds the nearest
                                    // unselected item below the last selected one, and the
                                    // selection goes after it.
                                    int willTreeItemIndex = uTreeItemIndex;
                                    UIDragItem willTreeItem = null;
                                    // The item count bounds the downward search.
                                    int allCount = _uilstPageView.GetTreeItemCount();
                                    // Items 0 to 5 with {1,2} selected and 2 last: index 3 is not
                                    // selected, so the selection goes after item 3. If every later
                                    // item is selected, nothing moves.
                                    while ((willTreeItemIndex = willTreeItemIndex + 1) < allCount)
                                    {
                                        UIDragItem tempUiDragItem = _uilstPageView.GetTreeItem(willTreeItemIndex) as UIDragItem;
                                        if (tempUiDragItem != null && !selectedItems.Contains(tempUiDragItem))
                                        {
                                            willTreeItem = tempUiDragItem;
                                            break;
                                        }
                                    }
                                    if (willTreeItem != null)
                                    {
                                        List<UTreeData> datas = _uilstPageView.GetSelectItemData();
                                        List<PageInstance> pages = new List<PageInstance>();
                                        List<int> preIndexs = new List<int>();
                                        bool result = false;
                                        for (int i = 0; i < datas.Count; i++)
                                        {
                                            if (datas[i].data != null && datas[i].data is PageInstance)
                                            {
                                                PageInstance page = datas[i].data as PageInstance;
                                                pages.Add(page);
                                                int index = _uilstPageView.GetTreeItemIndexByTreeData(page);
                                                if (index >= 0)
                                                {
                                                    preIndexs.Add(index);
                                                }
                                            }
                                        }
                                        // SameLevelAfter places the selection after the found
                                        // item, mirroring SameLevelPrev in the upward case.
                                        result = _uilstPageView.ChangeItemOrder(datas, willTreeItem, UIListTreeCtrl.DragItemStatus.SameLevelAfter);
                                        if (result)
                                        {
                                            List<int> nowIndexs = new List<int>();

                                            for (int i = 0; i < datas.Count; i++)
                                            {
                                                if (datas[i].data != null && datas[i].data is PageInstance)
                                                {
                                                    PageInstance page = datas[i].data as PageInstance;
                                                    int index = _uilstPageView.GetTreeItemIndexByTreeData(page);
                                                    if (index >= 0)
                                                    {
                                                        nowIndexs.Add(index);
                                                    }
                                                }
                                            }

                                            // The file move pairs preIndexs and nowIndexs by
                                            // position, in the same data order as the upward case.
                                            result = FileManager.Instance.MovePage(FileManager.Instance.CurrentFile, pages, preIndexs, nowIndexs);
                                            if (result)
                                            {
                                                UndoRedoPageMove undoRedoPageMove = new UndoRedoPageMove(FileManager.Instance.CurrentFile, pages, preIndexs, nowIndexs);
                                                UndoRedoManager.Instance.AddOperation(undoRedoPageMove);
                                                _uilstPageView.RefreshThumbnail();
                                                _uilstPageView.RefreshNumber();
                                                RefreshCurrentPageIndexShow();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The statistic is sent on every Down shortcut, even when nothing moved.
                    Dictionary<string, string> data1 = new Dictionary<string, string>();
                    data1.Add("OperateType", "Down");
                    StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Ctrl_UpDown], data1);
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.PageViewListNextPage, eventinfo))
                {
                    // Next and previous page work only in page view. In other states the keys do
                    // nothing here.
                    if (PPTStateManager.Instance.CurState == FSMStateEnum.PageView)
                    {
                        if (FileManager.Instance.CurrentFile != null)
                        {
                            // Next and previous page act only in page view. The multi-selection is
                            // cleared so only the new current page stays selected.
                            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex +1);
                            // When no page comes back, the selection and the current page stay as
                            // they are.
                            if (page != null)
                            {
                                _uilstPageView.DeselectMultiSelectItem();
                                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                                // The next-page statistic is sent only after a successful switch.
                                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Next_PageOrAnimation]);
                            }
                        }
                    }
                }
                else if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.PageViewListPrePage, eventinfo))
                {
                    if (PPTStateManager.Instance.CurState == FSMStateEnum.PageView)
                    {
                        if (FileManager.Instance.CurrentFile != null)
                        {
                            // One page before the current index, under the same page view and file
                            // checks as moving forward.
                            PageInstance page = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, FileManager.Instance.CurrentFile.CurrentPageIndex - 1);
                            if (page != null)
                            {
                                _uilstPageView.DeselectMultiSelectItem();
                                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, page);
                            }
                        }
                    }
                    // Unlike next page, the previous-page statistic is sent on every press, even
                    // outside page view or at the first page.
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.ShortcutKey_Prev_PageOrAnimation]);
                }
            }
        }

        /// <summary>
        /// Never returns null, so callers can read Count directly. The order follows the tree
        /// control's selected items.
        /// </summary>
        public List<PageInstance> GetSelectedPages()
        {
            List<PageInstance> pages = new List<PageInstance>();
            List<UTreeItem> items = _uilstPageView.GetSelectItem();
            if (items != null && items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // Items whose data is not a PageInstance are left out, so the result can be
                    // shorter than the selection.
                    if (items[i].treeData.data is PageInstance)
                    {
                        PageInstance page = items[i].treeData.data as PageInstance;
                        pages.Add(page);
                    }
                }
            }
            return pages;
        }

        /// <summary>
        /// Each new thumbnail's transition button is routed to OnTransition.
        /// </summary>
        private void OnItemCreated(UTreeItem item)
        {
            PageViewItem pageViewItem = item as PageViewItem;
            if(pageViewItem != null) {
                pageViewItem.onTransition.AddListener(OnTransition);
            }
        }

        /// <summary>
        /// The listener is removed when the item is removed, so an item that is removed or reused
        /// does not keep calling OnTransition.
        /// </summary>
        private void OnItemRemove(UTreeItem item)
        {
            PageViewItem pageViewItem = item as PageViewItem;
            if(pageViewItem !=  null)
            {
                pageViewItem.onTransition.RemoveListener(OnTransition);
            }
        }

        private void OnTransition(PageViewItem item)
        {
            // The transition dialog works on the selection, so the clicked item is added to it
            // first when it is not already selected.
            List<UTreeItem> items = _uilstPageView.GetSelectItem();
            if (items != null)
            {
                if (!items.Contains(item))
                {
                    // A clicked item outside the selection is selected through the same SelectItem
                    // call the remove handler uses.
                    _uilstPageView.SelectItem(item, false, false);
                }
            }
            // The dialog opens on every click, whether or not the selection changed.
            UIManager.Instance.Open<DlgTransition>();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_ThransitionSet]);
        }

        /// <summary>
        /// Returns false only when the item holds the last page of the current file.
        /// </summary>
        private bool OnEmphasize(PageViewItem item)
        {
            bool result = true;
            if (_uilstPageView.GetTreeData(FileManager.Instance.CurrentFile.PageCount - 1).Equals(item.treeData))
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Focus routes keyboard and clipboard commands here. Losing focus removes only the
        /// keyboard target; the responsers are removed in OnExit.
        /// </summary>
        public override void GotFocus()
        {
            // The panel becomes the current keyboard responser and also registers itself as a
            // keyboard target for OnKeyboardEventListener.
            KeyboardGeneralControl.Instance.SetCurrentResponser(this);
            KeyboardInputControl.Instance.AddResponseKeyboardTarget(gameObject, OnKeyboardEventListener);

            // Clipboard commands come through the IClipboardResponser methods Copy, Cut and Paste
            // while this panel is the current responser.
            ClipboardResponControl.Instance.SetCurrentResponser(this);
        }

        public override void LostFocus()
        {
            // Only the keyboard target is removed. The keyboard and clipboard responsers stay
            // until another control replaces them or OnExit removes them.
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(gameObject);
        }

        /// <summary>
        /// The IKeyboardResponser entry point does the same as the keyboard target listener
        /// registered in GotFocus.
        /// </summary>
        public void Response(KeyboardManager.ResonseInfo eventinfo)
        {
            OnKeyboardEventListener(eventinfo);
        }

        /// <summary>
        /// When focus returns to the scene in page view, the list is told so it can react.
        /// </summary>
        private void Instance_OnFocusChanged(object sender, UIFocusChangedEventArgs e)
        {
            // Outside page view, focus changes are ignored here.
            if (PPTStateManager.Instance.CurState == FSMStateEnum.PageView)
            {
                // Only the app-level focus counts as the scene, and any other new focus is
                // ignored.
                if (e.CurrentFocus == AppManager.Instance)
                {
                    _uilstPageView.OnFocuseScene();
                }
            }
        }

        /// <summary>
        /// The item's mask is shown while a page's content is being parsed and hidden when parsing
        /// completes; items are matched by PageID.
        /// </summary>
        private void OnParsePageInsertCompeleted(string pageID)
        {
            SetPageMaskEnabled(pageID, true);
        }
        private void OnParsePageItemsCompleted(string fileId, string pageID)
        {
            SetPageMaskEnabled(pageID, false);
        }
        private void OnAddRenderItemCompleted(string pageID)
        {
        }

        /// <summary>
        /// Scans every item and updates all whose page has this ID, so more than one match is
        /// possible.
        /// </summary>
        void SetPageMaskEnabled(string pageID, bool active)
        {
            if (_uilstPageView != null && _uilstPageView.ItemList != null)
            {
                for (int i = 0; i < _uilstPageView.ItemList.Count; i++)
                {
                    UTreeItem item = _uilstPageView.ItemList[i];
                    if (item is PageViewItem)
                    {
                        PageViewItem pageViewItem = item as PageViewItem;
                        // Items whose data is not a PageInstance are skipped, since they carry no
                        // page ID.
                        if (pageViewItem.treeData.data is PageInstance)
                        {
                            if ((pageViewItem.treeData.data as PageInstance).PageID == pageID)
                            {
                                pageViewItem.MaskEnabled = active;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The page index is shown one-based, so index 0 reads "1" and -1 reads "0". The count
        /// shows "/0" when there is no file or it has no pages. The layout is rebuilt because the
        /// text widths change.
        /// </summary>
        void RefreshCurrentPageIndexShow()
        {
            // Does nothing before OnEnter has found the index container.
            if(_pageIndexContainer != null)
            {
                if (textCurrentPageIndexText != null)
                {
                    if (FileManager.Instance.CurrentFile != null)
                    {
                        // The text is set one-based from the file's index.
                        textCurrentPageIndexText.text = (FileManager.Instance.CurrentFile.CurrentPageIndex + 1).ToString();
                    }
                    else
                    {
                        textCurrentPageIndexText.text = "0";
                    }
                }
                if (textCurrentFilePageCountText != null)
                {
                    if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount != 0)
                    {
                        // The null-conditional is never reached with a null file, because the
                        // condition above already checks for one.
                        textCurrentFilePageCountText.text = string.Format("/{0}", FileManager.Instance.CurrentFile?.PageCount);
                    }
                    else
                    {
                        textCurrentFilePageCountText.text = "/0";
                    }

                }
                // Rebuilding the outer bottom container lets the add button and index texts
                // rearrange around the new text widths.
                LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransBottomContainer);
            }
        }

        /// <summary>
        /// The vertical scrollbar handle never shrinks below 30% of the track, so it stays easy to
        /// grab with many pages.
        /// </summary>
        private void ControlScrollHandle(ScrollRect scrollRect)
        {
            // Only the vertical scrollbar is adjusted. With no vertical scrollbar, nothing
            // happens.
            Scrollbar scrollbar = scrollRect.verticalScrollbar;
            if(scrollbar != null)
            {
                // With 30 pages the handle might come to 0.1 of the track; it is set to 0.3
                // instead.
                if (scrollbar.size < 0.3f)
                {
                    scrollbar.size = 0.3f;
                }
            }
        }

        /// <summary>
        /// After a transition effect exits, thumbnails are refreshed, but only while the panel is
        /// active.
        /// </summary>
        private void OnTransitExit()
        {
            if (this.gameObject.activeInHierarchy)
            {
                if (_uilstPageView != null)
                {
                    _uilstPageView.RefreshThumbnail();
                }
            }
        }
        //窗口大小改变的时候
        private void OnWindowSizeChanged()
        {
            // A window resize while a file is open ends any playing transition effect.
            if (FileManager.Instance.CurrentFile != null)
            {
                if (TransitionEffectComponent.Instance.IsPlaying())
                {
                    TransitionEffectComponent.Instance.Exit();
                }
            }
        }

        //窗口风格改变的时候
        private void Instance_OnWindowStyleChanged(object sender, WindowStyleEventArgs e)
        {
            // A window style change does the same as a resize and stops a playing transition
            // effect.
            if (FileManager.Instance.CurrentFile != null)
            {
                if (TransitionEffectComponent.Instance.IsPlaying())
                {
                    TransitionEffectComponent.Instance.Exit();
                }
            }
        }

        /// <summary>
        /// Unity calls this when the panel's rect changes, so any slide in progress is finished at
        /// once.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            // A size change can alter the collapse target, so a running slide is finished at once
            // rather than left aiming at the old width.
            SetMoveOverState();
        }

        /// <summary>
        /// The IClipboardResponser copy does the same as the keyboard Copy branch, without the
        /// statistic.
        /// </summary>
        public void Copy()
        {
            List<PageInstance> pages = GetSelectedPages();
            ClipboardCopy.Instance.CopyPages(pages);
        }

        /// <summary>
        /// Cut through the clipboard interface, on the same selection the keyboard branch uses.
        /// </summary>
        public void Cut()
        {
            List<PageInstance> pages = GetSelectedPages();
            ClipboardCopy.Instance.CutPages(pages);
        }

        /// <summary>
        /// Unlike the keyboard Paste branch, this does not confirm an active image cut first.
        /// </summary>
        public void Paste()
        {
            ClipboardManager.Instance.InvokePaste();
        }

        /// <summary>
        /// Returns 0 when nothing is selected.
        /// </summary>
        public int GetCutCopyTargetCount()
        {
            int result = 0;
            List<PageInstance> pages = GetSelectedPages();
            // GetSelectedPages never returns null, so the result is simply the number of selected
            // pages.
            if (pages != null)
            {
                result = pages.Count;
            }
            return result;
        }

        /// <summary>
        /// The base class runs first, then the add button's tooltip is replaced with the localized
        /// text.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            // Because this is called at the end of OnEnter, this tip overrides the fixed one set
            // earlier in OnEnter.
            MouseHoverTip.AddMouseHoverTip(_btnAddNewPage.gameObject, MultiLanguageDef.TIP_BtnAddNewPage, TextAnchor.MiddleLeft, true);
        }
    }
}
