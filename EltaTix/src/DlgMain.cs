/*
 * Drives the editor's main window. OnEnter looks up the title bar, toolbar, menu tabs, bottom
 * scale bar, phone-connect panel and download badge by fixed child paths, wires their clicks, and
 * subscribes to file, page, scale, playback-state, selection and event-bus notifications, which
 * OnExit removes again. The handlers keep controls in step with the current file: undo and redo
 * enabling, play enabling, and the no-page button. Menu tabs are recorded in _menuBarToggle, and
 * every tab switch (code, mouse wheel, double-click, selection) goes through OnSwitchToMenuBar,
 * while _isShowEditArea, _editPanelIsShow and _isCodeSwitchToMenuBar decide whether the collapsed
 * edit panel slides in. The left and right option panels stack dialogs in integer-keyed groups
 * where the highest key is the visible group, and closing the app batch-saves dirty files before
 * releasing and possibly killing the process.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.UndoRedo;
using PriviZo.Network.ContentManager;
using PriviZo.Clipboard;
using PriviZo.PPTPage;
using PriviZo.DataProvider;
using PriviZo.Model;
using PriviZo.InputEvent;
using PriviZo.Statistic;
using PriviZo.MobileControl;
using GalroRo;
using DG.Tweening;
using EltaTix.UI;
using EltaTix.VoiceControl;
using EltaTix.UndoRedoOperations;
using SylaTec;
using SylaTec.LO;
using Autofac;
using EltaTix.ImportItem;

namespace EltaTix
{
    /// <summary>
    /// The class fulfils IRightContainer and ILeftContainer through the ShowIn, AppendIn and
    /// RemoveFrom methods for each side. Those methods share GetMaxKey, GetBelongKey and
    /// RemoveExistDlg near the end of the class.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgmain.ab")]
    public class DlgMain : DlgModelBase, IRightContainer, ILeftContainer
    {
        //title
        private Button btnMinimize;
        /// <summary>
        /// OnWindowModeChangeNotify swaps this button with btnWindowmize, so only one of the two is
        /// visible for a given window style.
        /// </summary>
        private Button btnMaxmize;
        private Button btnWindowmize;
        private Button btnCloseApp;

        /// <summary>
        /// ShowEditArea keeps this button and _showEditArea mutually exclusive: the hide button
        /// shows while the area is pinned open, and the show button shows while it is collapsed.
        /// </summary>
        private Button _hideEditArea;
        private Button _showEditArea;

        /// <summary>
        /// Root for most lookups in OnEnter. It is also handed to WindowController and used by
        /// TransfromInMenuBar, so clicks and wheel events anywhere under it count as menu-area
        /// input.
        /// </summary>
        private Transform _titleBarTran;

        /// <summary>
        /// The panel that EditPanelMove slides up and down by its own rect height. It is
        /// deactivated only after a hide tween completes.
        /// </summary>
        private Transform _editPanel;
        private Image _editPanelMaskImage;
        /// <summary>
        /// Used together with _editPanel to decide whether a click or wheel event falls inside the
        /// menu area.
        /// </summary>
        private Transform _menuPanel;
        /// <summary>
        /// Set by OnSwitchToMenuBar only while the edit area is collapsed. Cleared by the next
        /// toggle-on event that MenuBarOnValueChanged receives.
        /// </summary>
        private bool _isCodeSwitchToMenuBar = false;

        /// <summary>
        /// Found under BottomPanel as "BtnPlayFirst", but its click handler plays from the current
        /// page rather than page 0. It is enabled and disabled together with _btnPlay.
        /// </summary>
        private Button btnPlayCurrent;

        //scale
        private Button btnNormalScale;
        private Button btnDecScale;
        private Button btnAddScale;
        /// <summary>
        /// Both the text and the slider are rewritten from PageScaleController in
        /// Instance_OnPageScaleChanged, so they always show the controller's value rather than
        /// local state.
        /// </summary>
        private Text textScaleValue;
        private Slider sliderScale;
        
        // tool bar left buttons
        private Button _btnSave;
        private Button _btnUndo;
        private Button _btnRedo;
        private Button _btnPlay;
        private Button _btnOpen;
        private Button _btnSaveMore;
        private Button _btnRecord;
        /// <summary>
        /// Backgrounds of the split save button. OnBtnSaveAsClick shades them while the save menu
        /// is open, and OnSaveMenuExit clears them to transparent.
        /// </summary>
        private Image _bgBtnSave;
        private Image _bgBtnSaveMore;
        private Text _txtBtnVoice;
        
        /// <summary>
        /// True means the edit area is pinned open. False means it is collapsed and only slides out
        /// temporarily when a menu toggle is clicked.
        /// </summary>
        private bool _isShowEditArea = true;
        private bool _editPanelIsShow = false;
        private RectTransform rectTrans;
        /// <summary>
        /// The mouse-wheel handler walks Values by position, so the order in which tabs are stepped
        /// through follows this dictionary's enumeration order.
        /// </summary>
        private Dictionary<Type, MenuBarInfo> _menuBarToggle = new Dictionary<Type, MenuBarInfo>();       // monobar toggle list, key is MenuBar, value is toggle

        //downlaod bottom
        private DownloadListView _downloadListView;                    //下载的子界面
        /// <summary>
        /// Each side has a plain container and an oblique child container. Only the first group on
        /// a side, key 0, is placed into the oblique one.
        /// </summary>
        private Transform transLeftContainer;
        private Transform transLeftObliqueContainer;

        private Transform transRightContainer;
        private Transform transRightObliqueContainer;

        private Button _pptSceneInsertBtn;
        
        //下载管理器按钮
        private Button btnDownload;
        private Image btnDownloadImg;
        //下载管理器状态动画
        private Transform _loadingAnim;
        /// <summary>
        /// Badge frames for one, two and three-plus digit counts, plus the number text and failure
        /// marker. RegisterDownLoadNum shows at most one frame at a time.
        /// </summary>
        private Transform _singleDigit;
        private Transform _hundredsDigit;
        private Transform _thousandsTrans;
        private Text _loadedNum;
        private Transform _loadFailTrans;


        //连接手机界面
        private Button btnConnectPhone;
        /// <summary>
        /// Recoloured by the pointer enter, exit, down and up handlers on the connect-phone button.
        /// </summary>
        private Text _txtConnectPhone;
        //文件传送按钮
        private Button btnFiletransfer;
        /// <summary>
        /// The background covers the window while the connect panel is open. A pointer-down on it
        /// closes the whole panel.
        /// </summary>
        private Image imgConnectPhoneBgPanel;
        private Image imgConnectPhonePanel;
        private RawImage rawConnectQRCode;
        private Button btnCloseConnectPanel;

        // no page/file
        private Button btnNoPage;
        /// <summary>
        /// ResetNoPageTextPos sizes and places this text relative to the image and the dialog's
        /// rect.
        /// </summary>
        private RectTransform rectTransImageNoPage;
        private RectTransform rectTransTextNoPage;
        private Text textNoPage;

        /// <summary>
        /// 已经打开或正在打开的文件路径的记录。
        /// </summary>
        private List<string> listOpeningFilePathRecord = new List<string>();
        /// <summary>
        /// Parallel to listOpeningFilePathRecord but keyed by instance, so a file that is opening
        /// without a path is still tracked.
        /// </summary>
        private List<FileInstance> listOpeningFileRecord = new List<FileInstance>();
        /// <summary>
        /// Every lookup below assumes its node exists. A missing path makes the following
        /// GetComponent, AddListener or SetActive throw, and the rest of setup is skipped. The
        /// subscriptions made here are undone in OnExit.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            // Kept for ResetNoPageTextPos, which scales the no-page font from this rect's width
            // and height.
            rectTrans = this.transform as RectTransform;

            _titleBarTran = transform.Find("Titlebar");

            //组件--连接手机按钮/下载管理器按钮/窗口按钮
            btnDownload = _titleBarTran.Find("TitleRightBtnPanel/BtnDownLoad").GetComponent<Button>();
            // Visibility of this and many controls below is gated by ModuleUIManager item flags,
            // so a disabled module hides its button but keeps its listeners wired.
            btnDownload?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TitleBtnDownLoad"));
            btnDownloadImg = btnDownload.gameObject.GetComponent<Image>();
            btnDownload.onClick.AddListener(OnBtnDownloadClick);
            _loadingAnim = btnDownload.transform.Find("LoadingAnim");
            _singleDigit = btnDownload.transform.Find("SingleDigit");
            _hundredsDigit = btnDownload.transform.Find("Hundreds");
            _thousandsTrans = btnDownload.transform.Find("Thousands");
            _loadedNum = btnDownload.transform.Find("LoadedNum").GetComponent<Text>();
            _loadFailTrans = btnDownload.transform.Find("LoadFail");
            // Initial badge state: the button image is opaque and every marker is hidden. This
            // matches SetDownloadState(false) followed by ClearDownLoadShow.
            btnDownloadImg.color = new Color(1, 1, 1, 1);
            _loadingAnim.gameObject.SetActive(false);
            _singleDigit.gameObject.SetActive(false);
            _hundredsDigit.gameObject.SetActive(false);
            _thousandsTrans.gameObject.SetActive(false);
            _loadedNum.gameObject.SetActive(false);
            _loadFailTrans.gameObject.SetActive(false);

            // This tip is set once with a fixed string. SetLanguage does not refresh it, unlike
            // the tips for the toolbar buttons.
            MouseHoverTip.AddMouseHoverTip(btnDownload.gameObject, "下载管理器", TextAnchor.MiddleLeft, true);
            // These are single-delegate assignments, so only the last dialog to enter receives
            // download callbacks.
            HttpDownloadBigFileManager.Instance.RegisterDownLoadNumEvent = RegisterDownLoadNum;
            HttpDownloadBigFileManager.Instance.SetDownloadStateEvent = SetDownloadState;
            // A FilesPanel component is attached at runtime to the existing node rather than being
            // part of the loaded prefab.
            Transform filesPanelTran = _titleBarTran.Find("FilesPanel");
            filesPanelTran.gameObject.AddComponent<FilesPanel>();

            // window
            btnMinimize = _titleBarTran.Find("TitleRightBtnPanel/BtnMinimize").GetComponent<Button>();
            btnMinimize.onClick.AddListener(OnBtnMinimizeClick);
            btnMaxmize = _titleBarTran.Find("TitleRightBtnPanel/BtnMaxmize").GetComponent<Button>();
            btnMaxmize.onClick.AddListener(OnBtnMaxmizeClick);
            btnWindowmize = _titleBarTran.Find("TitleRightBtnPanel/BtnWindowmize").GetComponent<Button>();
            // Starts hidden and the maximize button starts visible. OnWindowModeChangeNotify
            // corrects this once a style change is reported.
            btnWindowmize.gameObject.SetActive(false);
            btnWindowmize.onClick.AddListener(OnBtnWindowmizeClick);
            btnCloseApp = _titleBarTran.Find("TitleRightBtnPanel/BtnCloseApp").GetComponent<Button>();
            btnCloseApp.onClick.AddListener(OnBtnCloseAppClick);

            // title logo
            var logoBtn = _titleBarTran.FindDeepChildComponent<Button>("LogoPanel",true);
            logoBtn.onClick.AddListener(OnBtnLogPanelClick);
            // title files count
            _titleBarTran.Find("TitleRightBtnPanel/FilesCount").AddComponent<FilesCountUI>();
            _hideEditArea = TransformHelper.FindComponent<Button>(_titleBarTran, "TitleRightBtnPanel/BtnHideEdit", OnHideEditEvent);
            _showEditArea = TransformHelper.FindComponent<Button>(_titleBarTran, "TitleRightBtnPanel/BtnShowEdit", OnShowEditEvent);
            // If the module flag is off, both buttons are hidden. The edit area then stays in its
            // initial pinned-open state, because ShowEditArea is only reached from these buttons.
            if (!ModuleUIManager.Instance.IsItemActive("TitleBtnBtnHideEdit"))
            {
                 _hideEditArea.gameObject.SetActive(false);
                 _showEditArea.gameObject.SetActive(false);
            }
            

            // The panel is looked up under its mask node. The mask image is toggled by
            // ShowEditPanelMaskImage around each slide.
            _editPanel = this.transform.Find("EditPanelMask/EditPanel");
            _editPanelMaskImage = transform.Find("EditPanelMask").GetComponent<Image>();
            // The mask is off at rest and is only enabled during edit-panel slides.
            ShowEditPanelMaskImage(false);
            
            // The flag starts from the panel's actual active state so the first EditPanelMove
            // compares against reality.
            _editPanelIsShow = _editPanel.gameObject.activeSelf;
            // The tab strip. Clicks on it never collapse the edit panel, see OnMouseEvent.
            _menuPanel = this.transform.Find("ToggleMenuPanel");

            // Find must succeed here, because GetComponent is called on its result before the null
            // test on the image.
            var image = _editPanel.Find("EditPanelBG").GetComponent<Image>();
            if (image != null)
            {
                // Clicks on transparent parts of the edit panel background pass through to what is
                // behind it.
                image.alphaHitTestMinimumThreshold = 0.1f;
            }

            // upload
            btnConnectPhone = _titleBarTran.FindDeepChildComponent<Button>("TitleRightBtnPanel/BtnConnectPhone", true);
            // Besides the click, four pointer listeners drive the text colour of this button:
            // hover, leave, press and release.
            btnConnectPhone.onClick.AddListener(OnBtnConnectPhoneClick);
            PointerEnterEventListener.Get(btnConnectPhone.gameObject).AddListener(OnBtnConnectPhonePointEnter);
            PointerExitEventListener.Get(btnConnectPhone.gameObject).AddListener(OnBtnConnectPhonePointExit);
            PointerDownEventListener.Get(btnConnectPhone.gameObject).AddListener(OnBtnConnectPhonePointDown);
            PointerUpEventListener.Get(btnConnectPhone.gameObject).AddListener(OnBtnConnectPhonePointUp);
            _txtConnectPhone = _titleBarTran.FindDeepChildComponent<Text>("TitleRightBtnPanel/BtnConnectPhone/Text", true);
            // Visibility is applied after the listeners are added, so a hidden button is still
            // fully wired if it is activated later.
            btnConnectPhone.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TitleBtnConnectPhone"));

            btnFiletransfer = _titleBarTran.FindDeepChildComponent<Button>("TitleRightBtnPanel/BtnFiletransfer", true);
            btnFiletransfer.onClick.AddListener(OnBtnFiletransferClick);
            btnFiletransfer.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TitleBtnFiletransfer"));
            //record
            _btnRecord = _titleBarTran.FindDeepChildComponent<Button>("TitleRightBtnPanel/BtnRecord", true);
            // The click handler for recording has an empty body, so the button currently only logs
            // nothing and changes nothing.
            _btnRecord.onClick.AddListener(OnRecord);
            MouseHoverTip.AddMouseHoverTip(_btnRecord.gameObject, "录制", TextAnchor.MiddleLeft, true);
            _btnRecord?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TitleBtnRecord"));
            //connectpanel
            imgConnectPhoneBgPanel = this.transform.Find("MobileConnecBgtPanel").GetComponent<Image>();
            // The panel starts hidden. OnBtnConnectPhoneClick shows it, and the close button or a
            // pointer-down on this background hides it.
            imgConnectPhoneBgPanel.gameObject.SetActive(false);
            PointerDownEventListener.Get(imgConnectPhoneBgPanel.gameObject).AddListener(OnImgConnectPhoneBgPanelPointDown);
            imgConnectPhonePanel = this.transform.Find("MobileConnecBgtPanel/MobileConnectPanel").GetComponent<Image>();
            PointerDownEventListener.Get(imgConnectPhonePanel.gameObject).AddListener(OnImgConnectPhonePanelPointDown);
            rawConnectQRCode = this.transform.FindDeepChildComponent<RawImage>("MobileConnecBgtPanel/MobileConnectPanel/ConnectQRCodeImage", true);
            btnCloseConnectPanel = this.transform.FindDeepChildComponent<Button>("MobileConnecBgtPanel/MobileConnectPanel/BtnCloseConnectPanel", true);
            btnCloseConnectPanel.onClick.AddListener(OnBtnCloseConnectPannelClick);
            // The connect panel's height is re-fitted each time the localized tips text is set,
            // through SetMobilePanelHeight.
            imgConnectPhonePanel.transform.Find("BottomLeftDescTips").GetComponent<MultiLanguageHelper>().OnSetContentEvent += SetMobilePanelHeight;

            // no page
            rectTransImageNoPage = transform.Find("BtnNoPage/Image") as RectTransform;
            // The text's RectTransform and its Text component are kept separately, because layout
            // and font size are both adjusted in ResetNoPageTextPos.
            rectTransTextNoPage = transform.Find("BtnNoPage/Text") as RectTransform;
            textNoPage = this.rectTransTextNoPage.GetComponent<Text>();
            btnNoPage = transform.Find("BtnNoPage").GetComponent<Button>();

            btnNoPage.onClick.AddListener(OnBtnNoPageClick);

            // toolbar
            _btnSave = _titleBarTran.FindDeepChildComponent<Button>("BtnMenuPanel/BtnSavePanel/BtnSave",true);
            // The save button is split in two: the main half saves in place, and the "more" half
            // opens DlgSaveMenu.
            _btnSave.onClick.AddListener(OnBtnSaveClick);
            _bgBtnSave = _titleBarTran.FindDeepChildComponent<Image>("BtnMenuPanel/BtnSavePanel/BgSave", true);
            _btnSaveMore = _titleBarTran.FindDeepChildComponent<Button>("BtnMenuPanel/BtnSavePanel/BtnSaveMore", true);
            _btnSaveMore.onClick.AddListener(OnBtnSaveAsClick);
            _bgBtnSaveMore = _titleBarTran.FindDeepChildComponent<Image>("BtnMenuPanel/BtnSavePanel/BgSaveMore", true);

            _btnUndo = _titleBarTran.FindDeepChildComponent<Button>("BtnMenuPanel/BtnUndo", true);
            _btnUndo.onClick.AddListener(OnBtnUndoClick);
            // Undo and redo start visible or hidden per module flag. Their interactable state
            // comes from RefreshUndoRedoButtonInteractable at the end of OnEnter.
            _btnUndo?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TitleBtnUndo"));
            _btnRedo = _titleBarTran.FindDeepChildComponent<Button>("BtnMenuPanel/BtnRedo", true);
            _btnRedo.onClick.AddListener(OnBtnRedoClick);
            // Redo visibility is tied to the StartMenuClipbrd flag, not to the TitleBtnUndo flag
            // used for undo.
            _btnRedo?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuClipbrd"));
            _btnPlay = _titleBarTran.FindDeepChildComponent<Button>("BtnMenuPanel/BtnPlay", true);
            _btnPlay.onClick.AddListener(OnBtnPlayClick);
            _btnOpen = _titleBarTran.FindDeepChildComponent<Button>("BtnMenuPanel/BtnOpen", true);
            _btnOpen.onClick.AddListener(OnBtnOpenClick);
            Button voiceBtn = _titleBarTran.FindDeepChildComponent<Button>("TitleRightBtnPanel/BtnVoice", true);
            voiceBtn.onClick.AddListener(OnBtnVoiveClick);
            _txtBtnVoice = _titleBarTran.FindDeepChildComponent<Text>("TitleRightBtnPanel/BtnVoice/Text", true);
            // The voice button is not stored in a field. Its label text is kept in _txtBtnVoice.
            voiceBtn.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("TitleBtnVoice"));
            MouseHoverTip.AddMouseHoverTip(voiceBtn.gameObject, "语音控制", TextAnchor.MiddleLeft, true);

            // menu bar
            this.BindMenuBar<StartMenuBar>("ToggleMenuPanel/StartToggle", "EditPanelMask/EditPanel/StartMenuBar",true);
            // The Start tab gets an extra listener that reports usage statistics: switching on
            // stores a start time, and switching off reports the elapsed time.
            var startToggle = TransformHelper.FindComponent<Toggle>(transform,"ToggleMenuPanel/StartToggle");
            if (startToggle != null)
            {
                startToggle.onValueChanged.AddListener(
                    (isOn) =>
                    {
                        Dictionary<string, string> infomap = new Dictionary<string, string>();
                        if (isOn)
                        {
                            StatisticEventImpl.Instance.StartMenuStartTime = Time.realtimeSinceStartup;
                            StatisticManager.Instance.StatisticEventMap(
                                StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_Start],
                                infomap);
                        }
                        else
                        {
                            // Elapsed real time since the tab was turned on. Example: on at 10.0s
                            // and off at 25.5s reports "15.5" as StartMenuUseDuration.
                            float Duration = Time.realtimeSinceStartup -
                                             StatisticEventImpl.Instance.StartMenuStartTime;
                            infomap.Add("StartMenuUseDuration", Duration.ToString());
                            StatisticManager.Instance.StatisticEventMap(
                                StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_End],
                                infomap);
                        }
                    });
            }
            
            // Insert and Animation tabs are shown according to module flags. BindMenuBar records
            // them either way, so code can still switch to them and reveal them.
            this.BindMenuBar<InsertMenuBar>("ToggleMenuPanel/InsertToggle", "EditPanelMask/EditPanel/InsertMenuBar",ModuleUIManager.Instance.IsItemActive("InsertToggle"));
            this.BindMenuBar<AnimationMenuBar>("ToggleMenuPanel/ActionToggle", "EditPanelMask/EditPanel/AnimationMenuBar", ModuleUIManager.Instance.IsItemActive("ActionToggle"));
            this.BindMenuBar<FormatMenuBar>("ToggleMenuPanel/FormatToggle", "EditPanelMask/EditPanel/FormatMenuBar",true);
            Transform formatToggleNode = ExtensionMethod.FindDeepChild(this.transform, "ToggleMenuPanel/FormatToggle");
            // The Format tab starts hidden and appears only once items are selected.
            formatToggleNode.gameObject.SetActive(false);
            
            // OptionPanel/Left must exist before ShowInLeftContainer runs, because that method
            // does nothing while transLeftContainer is null.
            transLeftContainer = transform.Find("OptionPanel/Left");
            transLeftObliqueContainer = transform.Find("OptionPanel/Left/LeftContainer");
            // left container
            PageViewList pageViewList = UIManager.Instance.Open<PageViewList>();
            // With an empty left map, ShowInLeftContainer computes key -1 + 1 = 0, so the page
            // list becomes group 0 and is parented into the oblique container.
            if (pageViewList != null)
            {
                this.ShowInLeftContainer(pageViewList);
            }
            else
            {
                // An empty placeholder is shown when the page list cannot open, so the left
                // container always holds a dialog.
                this.ShowInLeftContainer(DlgEmpty.Create());
            }
            // Found before the first ShowInRightContainer call, which needs transRightContainer to
            // be non-null.
            transRightContainer = transform.Find("OptionPanel/Right");
            transRightObliqueContainer = transform.Find("OptionPanel/Right/RightContainer");
            // right container
            DlgEduResList eduResList = UIManager.Instance.Open<DlgEduResList>();
            // The resource list is opened but hidden right away. It is not placed into the right
            // container here.
            eduResList?.gameObject?.SetActive(false);
            // An empty dialog is pushed as the first right group, at key 0, so later panels stack
            // above it.
            this.ShowInRightContainer(DlgEmpty.Create());

            // bottom toolbar
            Transform bottomPanelTran = this.transform.Find("BottomPanel");
            // This visibility check uses UIManager's per-dialog item flag, while most other
            // controls use ModuleUIManager.
            bottomPanelTran.gameObject.SetActive(UIManager.Instance.IsItemActive(this, "BottomPanel"));
            // The bottom bar holds the play-current button and the scale controls. The scale tool
            // group is hidden as a whole when the BottomTool flag is off.
            this.btnPlayCurrent = bottomPanelTran.Find("BtnPlayFirst").GetComponent<Button>();
            this.btnPlayCurrent.onClick.AddListener(OnBtnPlayCurrentClick);
            this.btnNormalScale = bottomPanelTran.Find("BtnNormalScale").GetComponent<Button>();
            this.btnNormalScale.onClick.AddListener(OnBtnNormalScaleClick);
            btnNormalScale.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("BottomBtnNormalScale"));
            this.btnDecScale = bottomPanelTran.Find("Tool/BtnDecScale").GetComponent<Button>();
            this.btnDecScale.onClick.AddListener(OnBtnDecScaleClick);
            this.btnAddScale = bottomPanelTran.Find("Tool/BtnAddScale").GetComponent<Button>();
            this.btnAddScale.onClick.AddListener(OnBtnAddScaleClick);
            this.textScaleValue = bottomPanelTran.Find("Tool/TextScaleValue").GetComponent<Text>();
            this.sliderScale = bottomPanelTran.Find("Tool/SliderScale").GetComponent<Slider>();
            this.sliderScale.onValueChanged.AddListener(OnScaleSliderValueChanged);
            this.sliderScale.transform.parent.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("BottomTool"));
            // Slider press and release are hooked only for statistics. Scale changes themselves
            // come from onValueChanged above.
            System.Action<PointerEventData> mouseup = OnSliderPointerUp;
            System.Action<PointerEventData> mousedown = OnSliderPointerDown;
            EltaTix.UI.Image.OnMouseComponent.AddComponentIn(this.sliderScale.transform, mouseup, mousedown);
            // The note panel is bound to the bottom panel and the right container.
            // ShowInRightContainer later narrows it, and OnExit ends it.
            NoteManager.Instance.EnterNote(bottomPanelTran, transRightContainer);
            // Paired with ActionItemManager.Instance.Release in OnExit.
            ActionItemManager.Instance.Initialize();
            WindowController.Instance.AddNCHitTest(this._titleBarTran.gameObject);
            // The window style callback keeps the maximize and windowmize buttons in sync. It is
            // removed in OnExit.
            WindowController.Instance.RegisterWndStyleChangedEvent(OnWindowModeChangeNotify);
            // File and page events feed the no-page button, play buttons and save buttons. Each
            // subscription here has a matching removal in OnExit.
            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnFileOpenStart += Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnPageAdded += Instance_OnPageAdded;
            FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
            PageScaleController.Instance.OnPageScaleChanged += Instance_OnPageScaleChanged;
            PPTStateManager.Instance.OnStateTransitionChanged += Instance_OnStateTransitionChanged;
            // Left double-clicks open format sub-bars for the clicked item, see
            // OnMouseDoubleClick.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseDoubleClick, EMouseKey.MouseLeft, this.OnMouseDoubleClick);
            // multilanguage
            this.SetLanguage();
            // item selection change
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            // ItemSelection is resolved from the Autofac container. OnExit resolves it again to
            // unsubscribe, which detaches this handler only if the container returns the same
            // instance.
            itemSelection.onSelectedItemsChanged += OnSelectedItemsChange;
            // The buttons get their initial state here, because the undo/redo events only fire on
            // later changes.
            this.RefreshUndoRedoButtonInteractable();
            // Two event-bus requests are answered. The guide request listener removes itself after
            // one reply, while the button request listener stays until OnExit.
            ND3DPPTEventBus.EventBus.Instance.AddListener<RequestGuideDlgMainEvent>(RequestGuideDlgMainEvent.Request,
                RequestCallback);
            ND3DPPTEventBus.EventBus.Instance.AddListener<RequestDlgMainBtnEvent>(RequestDlgMainBtnEvent.Request,
                RequestBtnCallback);
        }

        private void RequestCallback(RequestGuideDlgMainEvent obj)
        {
            // This is a one-shot reply: the listener removes itself before answering with the open
            // button's rect.
            ND3DPPTEventBus.EventBus.Instance.RemoveListener<RequestGuideDlgMainEvent>(RequestGuideDlgMainEvent.Request,
                RequestCallback);
            var answerEvent =
                new AnswerGuideDlgMainEvent(AnswerGuideDlgMainEvent.Answer)
                {
                    OpenFileRT = _btnOpen.GetComponent<RectTransform>()
                };
            ND3DPPTEventBus.EventBus.Instance.DispatchEvent<AnswerGuideDlgMainEvent>(answerEvent);
        }

        /// <summary>
        /// Every request is answered with two Answer events: one for HELP without a button, and one
        /// for PLAY carrying the play-current button.
        /// </summary>
        private void RequestBtnCallback(RequestDlgMainBtnEvent e)
        {
            
            ND3DPPTEventBus.EventBus.Instance.DispatchEvent(new RequestDlgMainBtnEvent(RequestDlgMainBtnEvent.Answer, RequestDlgMainBtnEvent.BtnTypeEnum.HELP));
            ND3DPPTEventBus.EventBus.Instance.DispatchEvent(new RequestDlgMainBtnEvent(RequestDlgMainBtnEvent.Answer,RequestDlgMainBtnEvent.BtnTypeEnum.PLAY,btnPlayCurrent));

        }
        #region event

        /// <summary>
        /// Everything subscribed here is removed one-for-one in OnDisable, so undo/redo updates,
        /// model import, wheel tab switching and action clicks are handled only while the dialog is
        /// enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            UndoRedoManager.Instance.OnOperationAdded += Instance_OnOperationAdded;
            UndoRedoManager.Instance.OnOperationClear += Instance_OnOperationClear;
            UndoRedoManager.Instance.OnRedoCompeleted += Instance_OnRedoCompeleted;
            UndoRedoManager.Instance.OnUndoCompeleted += Instance_OnUndoCompeleted;
            UndoRedoManager.Instance.OnUndoRedoStackChanged += Instance_OnUndoRedoStackChanged;
            // The import handler is resolved from the container on each enable and disable.
            // Unsubscribing works only if the same instance is returned both times.
            ModelEventManager.Instance.OnModelEventImport += DependencyInjection.Container.Resolve<ImportItemModel>().Instance_OnModelImport;
            // The wheel listener drives tab switching in OnMouseScrollListener.
            MouseManager.Instance.AddMouseEventListener(EMouseEvent.MouseScrolling, EMouseKey.MouseMiddle, this.OnMouseScrollListener);
            // if this is opened before selection created, register selection change callback
            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            if (actionSelection != null)
            {
                actionSelection.OnActionClick += OnActionClicked;
            }
        }

        /// <summary>
        /// Mirror of OnEnable. The ItemSelection and FileManager subscriptions from OnEnter are not
        /// touched here and stay active while the dialog is disabled.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();

            UndoRedoManager.Instance.OnOperationAdded -= Instance_OnOperationAdded;
            UndoRedoManager.Instance.OnOperationClear -= Instance_OnOperationClear;
            UndoRedoManager.Instance.OnRedoCompeleted -= Instance_OnRedoCompeleted;
            UndoRedoManager.Instance.OnUndoCompeleted -= Instance_OnUndoCompeleted;
            UndoRedoManager.Instance.OnUndoRedoStackChanged -= Instance_OnUndoRedoStackChanged;
            ModelEventManager.Instance.OnModelEventImport -= DependencyInjection.Container.Resolve<ImportItemModel>().Instance_OnModelImport;
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseScrolling, EMouseKey.MouseMiddle, this.OnMouseScrollListener);
            ActionSelection actionSelection = DependencyInjection.Container.Resolve<ActionSelection>();
            if (actionSelection != null)
            {
                actionSelection.OnActionClick -= OnActionClicked;
            }
        }

        /// <summary>
        /// Each call re-registers the hover tips of the listed controls with localized keys. Tips
        /// on the download, record and voice buttons were set in OnEnter with fixed strings and are
        /// not refreshed here.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            MouseHoverTip.AddMouseHoverTip(this._btnSave.gameObject, MultiLanguageDef.TIP_BtnSave, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(this._btnSaveMore.gameObject, MultiLanguageDef.TIP_BtnSave, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(this._btnUndo.gameObject, MultiLanguageDef.TIP_BtnUndo, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(this._btnRedo.gameObject, MultiLanguageDef.TIP_BtnRedo, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(this._btnPlay.gameObject, MultiLanguageDef.HINT_PLAYFROMFIRST_TITLE, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(this._btnOpen.gameObject, MultiLanguageDef.TIP_BtnOpen, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnConnectPhone.gameObject, MultiLanguageDef.TIP_BtnConnectPhone, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnFiletransfer.gameObject, MultiLanguageDef.TIP_BtnFiletransfer, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_hideEditArea.gameObject, MultiLanguageDef.TIP_BtnHideEdit, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(_showEditArea.gameObject, MultiLanguageDef.TIP_BtnShowEdit, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnMinimize.gameObject, MultiLanguageDef.TIP_BtnMinimize, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnMaxmize.gameObject, MultiLanguageDef.TIP_BtnMaxmize, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnWindowmize.gameObject, MultiLanguageDef.TIP_BtnWindowmize, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnCloseApp.gameObject, MultiLanguageDef.TIP_BtnCloseApp, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnPlayCurrent.gameObject, MultiLanguageDef.TIP_BtnPlayFirst, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnDecScale.gameObject, MultiLanguageDef.TIP_BtnDecScale, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnAddScale.gameObject, MultiLanguageDef.TIP_BtnAddScale, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(btnNormalScale.gameObject, MultiLanguageDef.TIP_BtnNormalScale, TextAnchor.MiddleLeft, true);
            MouseHoverTip.AddMouseHoverTip(this.sliderScale.gameObject, MultiLanguageDef.TIP_SliderScale, TextAnchor.MiddleLeft, true);
        }

        /// <summary>
        /// Undo and redo events for stacks owned by other files are ignored. The buttons reflect
        /// only the current file.
        /// </summary>
        private void Instance_OnUndoCompeleted(object sender, UndoEventArgs e)
        {
            // The stack in the event is mapped back to the object that owns it and compared by
            // reference with the current file.
            object targetOwner = UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
            if (targetOwner == FileManager.Instance.CurrentFile)
            {
                this.RefreshUndoRedoButtonInteractable();
            }
        }

        private void Instance_OnRedoCompeleted(object sender, RedoEventArgs e)
        {
            object targetOwner = UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
            if (targetOwner == FileManager.Instance.CurrentFile)
            {
                this.RefreshUndoRedoButtonInteractable();
            }
        }

        private void Instance_OnOperationClear(object sender, UndoRedoOpeationClearEventArgs e)
        {
            object targetOwner = UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
            if (targetOwner == FileManager.Instance.CurrentFile)
            {
                this.RefreshUndoRedoButtonInteractable();
            }
        }

        private void Instance_OnOperationAdded(object sender, UndoRedoOpeationAddEventArgs e)
        {
            object targetOwner = UndoRedoManager.Instance.GetStackMappingObject(e.Stack);
            if (targetOwner == FileManager.Instance.CurrentFile)
            {
                this.RefreshUndoRedoButtonInteractable();
            }
        }

        /// <summary>
        /// For a stack switch, the check uses the stack being switched to, so the buttons update
        /// when the current file's stack becomes active.
        /// </summary>
        private void Instance_OnUndoRedoStackChanged(object sender, UndoRedoStackChangeEventArgs e)
        {
            object targetOwner = UndoRedoManager.Instance.GetStackMappingObject(e.CurrentStack);
            if (targetOwner == FileManager.Instance.CurrentFile)
            {
                this.RefreshUndoRedoButtonInteractable();
            }
        }

        private void RefreshUndoRedoButtonInteractable()
        {
            // This assumes the manager's counts refer to the current file's stack.
            this.InteractableUndoButton(UndoRedoManager.Instance.GetUndoCount() > 0);
            // Each button is enabled only when its count is above zero. Example: 3 undo steps and
            // 0 redo steps enable undo and disable redo.
            this.InteractableRedoButton(UndoRedoManager.Instance.GetRedoCount() > 0);
        }

        private void InteractableRedoButton(bool interactable)
        {
            this._btnRedo.interactable = interactable;
        }

        private void InteractableUndoButton(bool interactable)
        {
            this._btnUndo.interactable = interactable;
        }

        /// <summary>
        /// The save statistic is sent even when no file is open or nothing was saved.
        /// </summary>
        private void OnBtnSaveClick()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                // A file with no path is saved even when it is clean, so a new file can always get
                // a location.
                if (FileManager.Instance.GetFileIsDirty(FileManager.Instance.CurrentFile) ||
                    string.IsNullOrEmpty(FileManager.Instance.CurrentFile.FilePath))
                {
                    SaveFile.Save(FileManager.Instance.CurrentFile);
                }
                
            }

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_Save]);
        }

        private void OnBtnSaveAsClick()
        {
            // The hover behaviour is disabled and both halves are shaded while the save menu is
            // open. OnSaveMenuExit restores them.
            _btnSaveMore.GetComponent<MultiSelectBehaviour>().enabled = false;
            _btnSave.GetComponent<MultiSelectBehaviour>().enabled = false;

            // Alpha 50/255, about 0.2, gives a light dark shade over both halves of the split
            // button.
            _bgBtnSave.color = new Color(0, 0, 0, 50.0f / 255);
            _bgBtnSaveMore.color = new Color(0, 0, 0, 50.0f / 255);



            // A fresh exit handler is attached for each open. OnSaveMenuExit detaches itself, so
            // handlers do not pile up across repeated opens.
            DlgSaveMenu save = UIManager.Instance.Open<DlgSaveMenu>();
            save.onExitAction += OnSaveMenuExit;

            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_SaveMore]);
        }

        /// <summary>
        /// Called when the save menu closes. It undoes the shading and hover disabling done in
        /// OnBtnSaveAsClick.
        /// </summary>
        void OnSaveMenuExit(DlgBase dlgBase)
        {
            dlgBase.onExitAction -= OnSaveMenuExit;

            _bgBtnSave.color = new Color(0, 0, 0, 0);
            _bgBtnSaveMore.color = new Color(0, 0, 0, 0);

            _btnSave.GetComponent<MultiSelectBehaviour>().enabled = true;
            _btnSaveMore.GetComponent<MultiSelectBehaviour>().enabled = true;
        }

        /// <summary>
        /// Redo acts on whichever stack the manager currently has. The button state is refreshed
        /// afterwards by the Instance_OnRedoCompeleted event, not here.
        /// </summary>
        private void OnBtnRedoClick()
        {
            UndoRedoManager.Instance.Redo();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_Redo]);
        }

        /// <summary>
        /// The same holds for undo: Instance_OnUndoCompeleted refreshes the buttons after the
        /// manager reports completion.
        /// </summary>
        private void OnBtnUndoClick()
        {
            UndoRedoManager.Instance.Undo();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_Undo]);
        }

        private void OnBtnPlayClick()
        {
            // Play always starts from page 0 of the current file. Files with no pages are ignored.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
            {
                // The switch to page 0 happens before the state change, so playback starts from
                // the first page.
                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, 0);
                PPTStateManager.Instance.Transite(FSMStateEnum.Playing);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_Play]);
            }
        }

        /// <summary>
        /// The picker is chosen per platform. The open statistic is sent on every click, whether or
        /// not a file was picked or the platform is supported.
        /// </summary>
        private void OnBtnOpenClick()
        {
            if (PlatformUtility.IsWindows)
            {
                // The path returned by the picker is passed straight to OpenFile.Open.
                string path = FilePickerUtility.OpenFilePicker(FileExtendHelper.Instance.GetPPTFileFilter(), "",
                    "选择文件");
                OpenFile.Open(path);
            }
            else if (PlatformUtility.IsAndroid)
            {
                // The Android picker is limited to the OpenXML presentation MIME type, which is
                // the type of .pptx files.
                string[] fileTypeList = { "application/vnd.openxmlformats-officedocument.presentationml.presentation" };
    
                // The callback runs when the Android side returns a path. An empty or null path is
                // ignored.
                AndroidSender.OpenBrowserMulit(fileTypeList, (string filePath) => 
                {
                    if(!string.IsNullOrEmpty(filePath))
                    {
                        OpenFile.Open(filePath);
                    }
                });
    
            }
            else
            {
                LogHelper.Log("No support open ppt file picker in this platform.", LogHelper.LogType.Error);
            }
            
            
               
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_OpenPPT]);
        }

        private void OnBtnVoiveClick()
        {
            VoiceSettingProxy.OpenVoiceSettingPanel();
        }


        private void OnRecord()
        {
        }
        #region 下载界面

        /// <summary>
        /// The button toggles the download list: if a list view is already open it is closed,
        /// otherwise a new one is opened, positioned and sized.
        /// </summary>
        private void OnBtnDownloadClick()
        {
            _downloadListView = UIManager.Instance.GetExistDlg<DownloadListView>();
            if (_downloadListView != null)
            {
                UIManager.Instance.Close(_downloadListView);
            }
            else
            {
                _downloadListView = UIManager.Instance.Open<DownloadListView>();
                var rt = _downloadListView.transform as RectTransform;
                // The view is anchored 125px left and 32px down from its anchor point, and placed
                // below the title bar.
                rt.anchoredPosition = new Vector2(-125, -32F);
                // The list view is given the screen height minus 32px at the top and 32px at the
                // bottom.
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    Screen.height - 32 - 32);
                // The view is given the button object, for example so it can refer back to the
                // badge owner.
                _downloadListView.BtnDownLoadObj = btnDownload.gameObject;
                bool IsDownLoadChackTab = true;
                // The list opens on the other tab only when everything succeeded. Any failure, or
                // no results at all, opens the default tab. The counters are cleared right after.
                if (_downSucessNum > 0 && _downFailNum == 0)
                    IsDownLoadChackTab = false;
                // Example: 4 successes and 0 failures opens the other tab (false). 4 successes and
                // 1 failure, or no downloads at all, opens the default tab (true).
                _downloadListView.SwithTab(IsDownLoadChackTab);
                ClearDownLoadShow();
            }

        }

        /// <summary>
        /// Called through the delegate set in OnEnter. While loading, the button image is made
        /// fully transparent and the spinner is shown in its place.
        /// </summary>
        public void SetDownloadState(bool isLoading)
        {
            if (isLoading)
            {
                btnDownloadImg.color = new Color(1, 1, 1, 0);
                _loadingAnim.gameObject.SetActive(true);
            }
            else
            {
                btnDownloadImg.color = new Color(1, 1, 1, 1);
                _loadingAnim.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Called once per finished download. Example: after 3 successes the badge shows "3" in the
        /// single frame, after 12 it shows "12" in the wider frame, and after 150 it shows "99" in
        /// the widest frame. A single failure replaces all of that with the failure marker.
        /// </summary>
        public void RegisterDownLoadNum(bool isSucess)
        {
            if (isSucess)
                _downSucessNum++;
            else
                _downFailNum++;


            // Once any download fails, only the failure marker is shown until ClearDownLoadShow
            // resets both counters.
            if (_downFailNum > 0)
            {
                _singleDigit.gameObject.SetActive(false);
                _hundredsDigit.gameObject.SetActive(false);
                _thousandsTrans.gameObject.SetActive(false);
                _loadedNum.gameObject.SetActive(false);
                _loadFailTrans.gameObject.SetActive(true);
            }
            else
            {
                _loadFailTrans.gameObject.SetActive(false);
                // Badge layout depends on digit count: fewer than 10 uses the single-digit frame,
                // 10-99 the wider frame, and 100 or more is capped at the text "99" in the widest
                // frame.
                if (_downSucessNum < 10)
                {
                    _loadedNum.text = _downSucessNum.ToString();
                    _singleDigit.gameObject.SetActive(true);
                    _hundredsDigit.gameObject.SetActive(false);
                    _thousandsTrans.gameObject.SetActive(false);
                }
                else if (_downSucessNum >= 10 && _downSucessNum < 100)
                {
                    _loadedNum.text = _downSucessNum.ToString();
                    _singleDigit.gameObject.SetActive(false);
                    _hundredsDigit.gameObject.SetActive(true);
                    _thousandsTrans.gameObject.SetActive(false);
                }
                else
                {
                    _loadedNum.text = "99";
                    _singleDigit.gameObject.SetActive(false);
                    _hundredsDigit.gameObject.SetActive(false);
                    _thousandsTrans.gameObject.SetActive(true);
                }
                _loadedNum.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Counters shared by RegisterDownLoadNum, OnBtnDownloadClick and ClearDownLoadShow. They
        /// only grow until the list view is opened.
        /// </summary>
        private int _downSucessNum = 0;
        private int _downFailNum = 0;
        /// <summary>
        /// Resets the counters and hides every badge element. It does not touch the spinner, which
        /// SetDownloadState controls.
        /// </summary>
        public void ClearDownLoadShow()
        {
            _downSucessNum = 0;
            _downFailNum = 0;
            _singleDigit.gameObject.SetActive(false);
            _hundredsDigit.gameObject.SetActive(false);
            _thousandsTrans.gameObject.SetActive(false);
            _loadedNum.gameObject.SetActive(false);
            _loadFailTrans.gameObject.SetActive(false);
        }
        #endregion


        
        /// <summary>
        /// Undoes the OnEnter subscriptions, then closes every dialog held in the left and right
        /// containers before shutting down the edit, note and action managers.
        /// </summary>
        protected override void OnExit()
        {
            base.OnExit();
            WindowController.Instance.RemoveWndStyleChangedEvent(OnWindowModeChangeNotify);
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnFileOpenStart -= Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnPageAdded -= Instance_OnPageAdded;
            FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
            PageScaleController.Instance.OnPageScaleChanged -= Instance_OnPageScaleChanged;
            PPTStateManager.Instance.OnStateTransitionChanged -= Instance_OnStateTransitionChanged;
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MouseDoubleClick, EMouseKey.MouseLeft, this.OnMouseDoubleClick);

            // item selection change
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            itemSelection.onSelectedItemsChanged -= OnSelectedItemsChange;

            // Dialogs are copied out first because RemoveFrom* and Close change both dictionaries,
            // and changing them while iterating the keys would throw.
            List<DlgBase> exitDlgBases = new List<DlgBase>();
            // Left groups are collected before right groups, and each group's list is read back to
            // front, so the newest dialog in a group is closed first.
            foreach (var groupId in dicLeftContainerDlgs.Keys)
            {
                if (dicLeftContainerDlgs[groupId] != null)
                {
                    for (int i = dicLeftContainerDlgs[groupId].Count - 1; i >= 0; i--)
                    {
                        exitDlgBases.Add(dicLeftContainerDlgs[groupId][i]);
                    }
                }
            }
            foreach (var groupId in dicRightContainerDlgs.Keys)
            {
                if (dicRightContainerDlgs[groupId] != null)
                {
                    for (int i = dicRightContainerDlgs[groupId].Count - 1; i >= 0; i--)
                    {
                        exitDlgBases.Add(dicRightContainerDlgs[groupId][i]);
                    }
                }
            }

            // A dialog is removed from both sides because this loop does not record which side it
            // came from. A dialog missing from one side is simply skipped there.
            for (int i = 0; i < exitDlgBases.Count; i++)
            {
                var dlg = exitDlgBases[i];
                this.RemoveFromLeftContainer(dlg);
                this.RemoveFromRightContainer(dlg);
                UIManager.Instance.Close(dlg);
            }
            // These shutdowns run after the contained dialogs are closed.
            EditControl.Instance.ExitControl();
            NoteManager.Instance.ExitNote();
            ActionItemManager.Instance.Release();

            // The guide listener may already have removed itself after answering. Removing it
            // again here covers the case where no request arrived.
            ND3DPPTEventBus.EventBus.Instance.RemoveListener<RequestGuideDlgMainEvent>(RequestGuideDlgMainEvent.Request, RequestCallback);
            ND3DPPTEventBus.EventBus.Instance.RemoveListener<RequestDlgMainBtnEvent>(RequestDlgMainBtnEvent.Request, RequestBtnCallback);
        }

        /// <summary>
        /// The whole dialog is hidden while playing and shown again in design mode. StartTransition
        /// and any other state leave its visibility unchanged.
        /// </summary>
        void Instance_OnStateTransitionChanged(object sender, StateTransitionEventArgs e)
        {
            switch (e.CurState)
            {
                case FSMStateEnum.StartTransition:
                    {
                        break;
                    }
                case FSMStateEnum.Playing:
                    {
                        UIManager.Instance.ShowDlg(this, false);
                        break;
                    }
                case FSMStateEnum.Design:
                    {
                        UIManager.Instance.ShowDlg(this, true);
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs before any pages exist. It hides the no-page button at once for whichever file
        /// starts opening, and records the file so a later switch does not flash the button.
        /// </summary>
        private void Instance_OnFileOpenStart(object sender, FileOpenStartEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.FilePath))
            {
                // The extension is lower-cased first, so ".PPTX" is also recorded in
                // PPTFileRecord.
                string ext = Path.GetExtension(e.FilePath).ToLower();
                if (ext == ".pptx")
                {
                    PPTFileRecord.Instance.Add(e.File, e.FilePath);
                }
            }
            btnNoPage.gameObject.SetActive(false);


            // A file stays in these records while it is opening, so a switch to it hides the
            // no-page button even before its pages arrive.
            if (!string.IsNullOrEmpty(e.FilePath))
            {
                if (!this.listOpeningFilePathRecord.Contains(e.FilePath))
                {
                    this.listOpeningFilePathRecord.Add(e.FilePath);
                }
            }

            if(e.File != null)
            {
                if (!this.listOpeningFileRecord.Contains(e.File))
                {
                    this.listOpeningFileRecord.Add(e.File);
                }
            }
        }

        /// <summary>
        /// The no-page button is updated only when the finished file is the current one. The
        /// opening records are cleared for any file, so later switches use its real page count.
        /// </summary>
        private void Instance_OnFileOpenCompeleted(object sender, FileOpenedEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                if (e.File.PageCount <= 0)
                {
                    btnNoPage.gameObject.SetActive(true);
                    this.ResetNoPageTextPos();
                }
                else
                {
                    btnNoPage.gameObject.SetActive(false);
                }
            }
            if(!string.IsNullOrEmpty(e.FilePath))
            {
                if (this.listOpeningFilePathRecord.Contains(e.FilePath))
                {
                    this.listOpeningFilePathRecord.Remove(e.FilePath);
                }
            }
            
            // Contains on a null file just returns false, so a completion without a file leaves
            // the instance record unchanged.
            if (this.listOpeningFileRecord.Contains(e.File))
            {
                this.listOpeningFileRecord.Remove(e.File);
            }
        }

        private void Instance_OnFileCloseCompeleted(object sender, FileCloseEventArgs e)
        {
        }

        /// <summary>
        /// Decides three things for the newly current file: whether the no-page button shows,
        /// whether the play buttons are enabled, and whether save is possible. Example: a file
        /// still opening with 0 pages hides the no-page button but keeps play disabled.
        /// </summary>
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                // Files still opening are treated as having pages, so the no-page button does not
                // flash before loading finishes.
                if (this.listOpeningFilePathRecord.Contains(e.CurrentFile.FilePath))
                {
                    btnNoPage.gameObject.SetActive(false);
                }
                else if (this.listOpeningFileRecord.Contains(e.CurrentFile))
                {
                    btnNoPage.gameObject.SetActive(false);
                }
                else
                {
                    if (FileManager.Instance.CurrentFile.PageCount <= 0)
                    {
                        btnNoPage.gameObject.SetActive(true);
                        this.ResetNoPageTextPos();
                    }
                    else
                    {
                        btnNoPage.gameObject.SetActive(false);
                    }
                }

                // Play enabling depends only on the page count, whether or not the file is still
                // opening.
                if (FileManager.Instance.CurrentFile.PageCount <= 0)
                {
                    _btnPlay.interactable = false;
                    btnPlayCurrent.interactable = false;
                }
                else
                {
                    _btnPlay.interactable = true;
                    btnPlayCurrent.interactable = true;
                }
            }
            else
            {
                _btnPlay.interactable = false;
                btnPlayCurrent.interactable = false;
                btnNoPage.gameObject.SetActive(true);
                this.ResetNoPageTextPos();
            }
            if (_btnSave != null)
            {
                // The save buttons are disabled exactly when no file is current.
                _btnSave.interactable = (FileManager.Instance.CurrentFile != null);
            }
            if (_btnSaveMore != null)
            {
                _btnSaveMore.interactable = (FileManager.Instance.CurrentFile != null);
            }
           
        }

        /// <summary>
        /// Only the current file's page removals matter. Removing the last page disables play and
        /// brings back the no-page button with a fresh layout.
        /// </summary>
        private void Instance_OnPageRemoved(object sender, PageRemoveEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                if (e.File.PageCount <= 0)
                {
                    _btnPlay.interactable = false;
                    btnPlayCurrent.interactable = false;
                    btnNoPage.gameObject.SetActive(true);
                    this.ResetNoPageTextPos();
                }
                else
                {
                    _btnPlay.interactable = true;
                    btnPlayCurrent.interactable = true;
                    btnNoPage.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Any page added to the current file means at least one page exists, so the no-page button
        /// hides and play is enabled without checking the count.
        /// </summary>
        private void Instance_OnPageAdded(object sender, PageAddEventArgs e)
        {
            if (e.File == FileManager.Instance.CurrentFile)
            {
                btnNoPage.gameObject.SetActive(false);
                _btnPlay.interactable = true;
                btnPlayCurrent.interactable = true;
            }
        }

        /// <summary>
        /// Only double-clicks in Design state on an object that ItemSelection maps to an item are
        /// handled. The type checks run in order, and the first match decides which Format child
        /// bar opens.
        /// </summary>
        private void OnMouseDoubleClick(MouseManager.ResonseInfo eventinfo)
        {
            if (eventinfo.objTarget != null)
            {
                if (PPTStateManager.Instance.CurState == FSMStateEnum.Design)
                {
                    // Double-clicking an item opens the Format tab on the child bar for its type.
                    // Some types require their module to be active.
                    var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
                    BaseInstance comp = itemSelection.GetItem(eventinfo.objTarget);
                    if (comp != null)
                    {
                        // Text and 2D shapes open their bars without a module check. Video, audio,
                        // image and photo wall need their module flag.
                        if (comp is PriviZo.FlyingText3D.ItemText.ItemText)
                        {
                            FormatMenuBar formatMenuBar = this.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                            formatMenuBar.ShowChildMenuBar<TextFormatMenuBar>();
                        }
                        else if (comp is PriviZo.MediaComponent.ItemVideo)
                        {
                            // Video is gated by the PhotoWallBar flag, the same flag that is
                            // checked for photo walls below.
                            if (ModuleUIManager.Instance.IsItemActive("PhotoWallBar"))
                            {
                                FormatMenuBar formatMenuBar = this.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                                formatMenuBar.ShowChildMenuBar<VideoMenuBar>();
                            }
                            
                        }
                        else if (comp is PriviZo.MediaComponent.ItemAudio)
                        {
                            if (ModuleUIManager.Instance.IsItemActive("AudioMenuBar"))
                            {
                                FormatMenuBar formatMenuBar = this.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                                formatMenuBar.ShowChildMenuBar<AudioMenuBar>();
                            }
                                
                        }
                        else if (comp is _3DPPT_IMAGE.ItemMathComp)
                        {
                            // The math branch looks at the whole current selection, not only the
                            // clicked item. Double-clicking a formula while two items are selected
                            // does nothing.
                            var selection = DependencyInjection.Container.Resolve<ItemSelection>();
                            var items = selection.GetSelectedItems();
                            if (items == null) return;
                            int count = items.Count;
                            // The formula editor opens only for a single selected real math item,
                            // and an existing editor is reused.
                            if (count == 1)
                            {
                                // The item's data is cast directly to the math data type. Only
                                // data marked as a real item opens the editor.
                                _3DPPT_IMAGE.ItemMathComp mathComp = comp as _3DPPT_IMAGE.ItemMathComp;
                                _3DPPT_IMAGE.ItemDataMath item = (_3DPPT_IMAGE.ItemDataMath)mathComp.Data;
                                if (item.IsRealItem)
                                {
                                    DlgMathWeb dlgMathWeb = UIManager.Instance.GetExistDlg<DlgMathWeb>();
                                    if (dlgMathWeb == null)
                                    {
                                        dlgMathWeb = UIManager.Instance.Open<DlgMathWeb>();
                                    }
                                    // The formula is loaded into the editor on each double-click,
                                    // replacing whatever the reused editor was showing.
                                    dlgMathWeb.InitWeb(item.Formula);
                                }
                            }
                                

                        }
                        else if (comp is _3DPPT_IMAGE.ItemImageComp)
                        {
                            if (ModuleUIManager.Instance.IsItemActive("ImageMenuBar"))
                            {
                                FormatMenuBar formatMenuBar = this.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                                formatMenuBar.ShowChildMenuBar<ImageMenuBar>();
                            }
                               
                        }
                        else if (comp is _3DPPT_IMAGE.PhotoWallComp)
                        {
                            if (ModuleUIManager.Instance.IsItemActive("PhotoWallBar"))
                            {
                                FormatMenuBar formatMenuBar = this.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                                formatMenuBar.ShowChildMenuBar<PhotoWallBar>();
                            }
                                
                        }
                        else if (comp is PriviZo.ShapeComponent.ItemShape2D)
                        {
                            FormatMenuBar formatMenuBar = this.OnSwitchToMenuBar(typeof(FormatMenuBar)) as FormatMenuBar;
                            formatMenuBar.ShowChildMenuBar<ShapeMenuBar>();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The mouse wheel over the menu area steps between visible tabs. Each wheel event moves at
        /// most one tab.
        /// </summary>
        private void OnMouseScrollListener(MouseManager.ResonseInfo eventInfo)
        {
            // Tabs are not switched while any modal dialog is open.
            if (ModalProxy.Instance.Count == 0)
            {
                // Only hits on the UI layer are considered. Hits on scene objects fall through
                // without switching tabs.
                if (eventInfo.objTarget != null && eventInfo.objTarget.layer == LayerId.UI)
                {
                    Transform srcTrans = eventInfo.objTarget.transform;
                    // 3d隔离场景鼠标事件不是预期的eventInfo.objTarget.transform,
                    // 仅仅处理以下发生在UI层(本进程)的场景，其他场景事件可以忽略，不会影响其他顶部菜单切换等等
                    if (TransfromInMenuBar(srcTrans))
                    {
                        // GetComponentInParent also checks the hit object itself, so a wheel
                        // directly over a ScrollRect or Dropdown counts as well.
                        var scrollComponent = srcTrans.GetComponentInParent<ScrollRect>();
                        var dropdownComponent = srcTrans.GetComponentInParent<Dropdown>();
                        // Scrolling over a ScrollRect or Dropdown is left to that control, so tabs
                        // do not switch while the user scrolls a list.
                        if (scrollComponent == null && dropdownComponent == null)
                        {
                            // Ctrl and Shift combinations are reserved for other wheel uses, so
                            // tab switching only happens on a plain wheel.
                            if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
                            {
                                // Example: tabs Start (on), Insert (hidden), Animation (off).
                                // Scrolling down finds Start first, skips the hidden Insert and
                                // switches to Animation. Scrolling up from Start finds nothing
                                // before it and does nothing.
                                var first = true;
                                if (eventInfo.isScrollDown)
                                {
                                    // Scroll-down walks the tabs forward: it first finds the
                                    // active tab that is on, then switches to the next visible tab
                                    // that is off. Nothing happens after the last tab, so there is
                                    // no wrap-around.
                                    for (int i = 0; i < _menuBarToggle.Values.Count; i++)
                                    {
                                        // ElementAt walks the value collection from the start on
                                        // each call. This is acceptable for the handful of tabs
                                        // bound here.
                                        MenuBarInfo menuBarInfo = _menuBarToggle.Values.ElementAt(i);
                                        if (first)
                                        {
                                            if (menuBarInfo.toggle.gameObject.activeSelf && menuBarInfo.toggle.isOn)
                                            {
                                                first = false;
                                            }
                                        }
                                        else
                                        {
                                            if (menuBarInfo.toggle.gameObject.activeSelf && !menuBarInfo.toggle.isOn)
                                            {
                                                OnSwitchToMenuBar(menuBarInfo.menubar.GetType());
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (eventInfo.isScrollUp)
                                {
                                    // Scroll-up mirrors this in reverse order and stops at the
                                    // first tab.
                                    for (int i = _menuBarToggle.Values.Count - 1; i >= 0; i--)
                                    {
                                        MenuBarInfo menuBarInfo = _menuBarToggle.Values.ElementAt(i);
                                        if (first)
                                        {
                                            if (menuBarInfo.toggle.gameObject.activeSelf && menuBarInfo.toggle.isOn)
                                            {
                                                first = false;
                                            }
                                        }
                                        else
                                        {
                                            if (menuBarInfo.toggle.gameObject.activeSelf && !menuBarInfo.toggle.isOn)
                                            {
                                                OnSwitchToMenuBar(menuBarInfo.menubar.GetType());
                                                break;
                                            }
                                        }
                                    }
                                }
                            }                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unity's IsChildOf returns true for the transform itself too, so the panels' own objects
        /// count as inside the menu area.
        /// </summary>
        public bool TransfromInMenuBar(Transform tran)
        {
            return tran != null
                && ((tran.IsChildOf(_editPanel) || tran.IsChildOf(_menuPanel)) || tran.IsChildOf(_titleBarTran));
        }

        /// <summary>
        /// Registered in GotFocus and removed in LostFocus, so keyboard input reaches this handler
        /// only while the dialog has focus. Everything except the switch-file shortcut goes to the
        /// current keyboard responder.
        /// </summary>
        private void OnKeyboardEventListener(PriviZo.InputEvent.KeyboardManager.ResonseInfo eventinfo)
        {
            if (eventinfo != null)
            {
                PriviZo.InputEvent.IKeyboardResponser responser;
                // Only single-key events are tested for the switch-file shortcut. Multi-key
                // combinations always go to the responder.
                if (eventinfo.keys.Count == 1)
                {
                    //切换下一个PPT文件
                    if (ShortcutKeysManager.Instance.GetShortcutKeysPressed(ShortcutKeysManager.ShortcutKeysFunctionName.SwitchFile, eventinfo))
                    {
                        // With no file or a single file, nothing is switched, but the return below
                        // still ends handling.
                        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.FileCount > 1)
                        {
                            FileInstance nextFile = null;
                            int index = FileManager.Instance.GetFileIndex(FileManager.Instance.CurrentFile);
                            // Cycles to the next file and wraps to index 0 after the last one.
                            // Example: with 3 files at index 2, the next file is index 0.
                            if (index < FileManager.Instance.FileCount - 1)
                            {
                                nextFile = FileManager.Instance.GetFile(index + 1);
                            }
                            else
                            {
                                nextFile = FileManager.Instance.GetFile(0);
                            }

                            if (nextFile != null)
                            {
                                FileManager.Instance.SwitchCurrentFile(nextFile);
                            }
                        }
                        // The switch-file shortcut consumes the key even when there is only one
                        // file, so the current responder never sees it.
                        return;
                    }
                }
                responser = KeyboardGeneralControl.Instance.GetCurrentResponser();
                if (responser != null)
                {
                    responser.Response(eventinfo);
                }
            }
        }
        #endregion

        #region scale
        /// <summary>
        /// Dragging the slider writes straight to the controller. The text and slider are then
        /// updated back from the controller's change event.
        /// </summary>
        private void OnScaleSliderValueChanged(float sliderValue)
        {
            PageScaleController.Instance.SetPageScale(sliderValue);
        }

        private void OnSliderPointerUp(PointerEventData pointerEventData)
        {
            // The drag direction on release decides which statistic is logged: a release right of
            // the press point counts as enlarge, anything else, including no movement, as shrink.
            if (pointerEventData.pressPosition.x < pointerEventData.position.x)
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_ScaleControl_Enlarge]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_ScaleControl_Shrink]);
            }
            
        }

        private void OnSliderPointerDown(PointerEventData pointerEventData)
        {

        }

        /// <summary>
        /// Each click adds 0.01 to the scale, which is one point of the percentage shown. Example:
        /// 1.00 becomes 1.01 and shows "101%".
        /// </summary>
        private void OnBtnAddScaleClick()
        {
            PageScaleController.Instance.AddPageScale(0.01f);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_ScaleControl_Enlarge]);
        }

        /// <summary>
        /// Each click subtracts 0.01. Example: 1.00 becomes 0.99 and shows "99%".
        /// </summary>
        private void OnBtnDecScaleClick()
        {
            PageScaleController.Instance.DecPageScale(0.01f);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_ScaleControl_Shrink]);
        }

        /// <summary>
        /// A scale of 1 shows as "100%" in Instance_OnPageScaleChanged.
        /// </summary>
        private void OnBtnNormalScaleClick()
        {
            PageScaleController.Instance.SetPageScale(1f);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_ScaleControl_Default]);
        }

        private void Instance_OnPageScaleChanged(object sender, EventArgs e)
        {
            // Rounds to two decimals before scaling to a percent. Example: 1.234 becomes 1.23 and
            // shows "123%".
            int valueInt = (int)(Math.Round(PageScaleController.Instance.CurrentPageScale, 2) * 100);
            textScaleValue.text = string.Format("{0}%", valueInt);
            // Setting the slider value raises onValueChanged, which calls SetPageScale again with
            // the same value.
            sliderScale.value = PageScaleController.Instance.CurrentPageScale;
        }
        #endregion
        /// <summary>
        /// Returns the edit panel's corners in screen space, in the order GetWorldCorners gives
        /// them: bottom-left, top-left, top-right, bottom-right. Returns null if the panel is
        /// missing or is not a RectTransform.
        /// </summary>
        public Vector2[] GetMenuRegionScreenCorners()
        {
            Vector2[] ret = null;

            if (_editPanel != null)
            {
                RectTransform transform = _editPanel as RectTransform;
                if (transform != null)
                {
                    ret = new Vector2[4];
                    Vector3[] vectors = new Vector3[4];
                    transform.GetWorldCorners(vectors);
                    for (int i = 0; i < vectors.Length; i++)
                    {
                        ret[i] = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, vectors[i]);
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Unity calls this whenever the dialog's RectTransform changes size, so the no-page text
        /// is re-laid out on window resizes.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            this.ResetNoPageTextPos();
        }

        /// <summary>
        /// The button's action depends on whether a file is open, see the comment in the else
        /// branch. A blank page is recorded for undo only when CreateBlankPage returns one.
        /// </summary>
        private void OnBtnNoPageClick()
        {
            if (FileManager.Instance.CurrentFile != null)
            {
                PageInstance pageIns = FileManager.Instance.CreateBlankPage(FileManager.Instance.CurrentFile);
                if (pageIns != null)
                {
                    var undoOp = new UndoRedoPageAdd(FileManager.Instance.CurrentFile, pageIns);
                    UndoRedoManager.Instance.AddOperation(undoOp);
                }
            }
            else
            {
                // With no file open, the button creates a file. Otherwise it adds a blank page and
                // records it for undo.
                FileManager.Instance.Create(true);
            }
        }

        private void ResetNoPageTextPos()
        {
            // Layout is skipped while the button is inactive. Callers re-run this right after
            // activating the button and on every size change.
            if (rectTrans != null && btnNoPage != null && btnNoPage.gameObject.activeInHierarchy)
            {
                if (rectTransTextNoPage != null && rectTransImageNoPage != null)
                {
                    // 48px is the font size at the 1600x900 reference size used below.
                    int basePixel = 48;
                    float origianlHeight = 900f;
                    float origianlWidth = 1600f;
                    // If computing the ratio throws, the font keeps the 48px base size because
                    // basePixel is only replaced after the multiplication succeeds.
                    try
                    {
                        float ratio = 1f;
                        // The no-page font is scaled from a 1600x900 reference by the shorter
                        // side. Example: a 1920x1080 window gives a ratio of 1.2, so 48px becomes
                        // 57.
                        if (rectTrans.rect.width > rectTrans.rect.height)
                        {
                            ratio = rectTrans.rect.height / origianlHeight;
                        }
                        else
                        {
                            ratio = rectTrans.rect.width / origianlWidth;
                        }
                        // The cast truncates. Example: 48 * 1.2 = 57.6 gives 57px.
                        basePixel = (int)(basePixel * ratio);
                    }
                    catch (Exception e)
                    {

                    }
                    textNoPage.fontSize = basePixel;
                    TextGenerator textGenerator = new TextGenerator();
                    // The preferred size is measured with the screen width as the wrap limit and
                    // zero height, so the text box fits one unconstrained layout of the string.
                    TextGenerationSettings tgs = textNoPage.GetGenerationSettings(new Vector2(Screen.width, 0));
                    // The preferred height and width come from the same generation settings, so
                    // the text box matches the measured layout at the new font size.
                    float height = textGenerator.GetPreferredHeight(textNoPage.text, tgs);
                    float width = textGenerator.GetPreferredWidth(textNoPage.text, tgs);
                    rectTransTextNoPage.sizeDelta = new Vector2(width, height);
                    // The X position is half the dialog's rect width.
                    float posX = rectTrans.rect.width / 2f;
                    // The text's vertical centre is placed at 65% of the image height, measured
                    // down from the top.
                    float posY = (rectTransImageNoPage.rect.height * 0.65f - rectTransTextNoPage.rect.height / 2f);
                    // posY is negated because the anchored Y offset grows upward. Example: an
                    // image height of 400 and a text height of 60 give posY = 260 - 30 = 230,
                    // placed at -230.
                    rectTransTextNoPage.anchoredPosition = new Vector2(posX, -posY);
                }
            }
        }

        #region playfromfirst
        private void OnBtnPlayCurrentClick()
        {
            // Play-current keeps the current page and only requires one to exist.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                PPTStateManager.Instance.Transite(FSMStateEnum.Playing);
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_StartPlay]);
            }
        }
        #endregion

        #region WindowMode
        /// <summary>
        /// The settings dialog is opened and the logo statistic is sent. The returned dialog is not
        /// used further.
        /// </summary>
        private void OnBtnLogPanelClick()
        {
            Dlg3DPPTSetting dlg3DPPTSetting = UIManager.Instance.Open<Dlg3DPPTSetting>();
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu]);
        }

        /// <summary>
        /// Only Max and Normal swap the buttons. Any other style, such as Min, leaves them as they
        /// are.
        /// </summary>
        private void OnWindowModeChangeNotify(WStyle ws)
        {
            if (ws == WStyle.Max)
            {
                btnMaxmize.gameObject.SetActive(false);
                btnWindowmize.gameObject.SetActive(true);
            }
            else if (ws == WStyle.Normal)
            {
                btnMaxmize.gameObject.SetActive(true);
                btnWindowmize.gameObject.SetActive(false);
            }
        }
        #endregion


        #region 连接手机、手机文件传送
        /// <summary>
        /// 打开手机连接界面
        /// </summary>
        private void OnBtnConnectPhoneClick()
        {
            // The QR texture is fetched again each time the panel opens, so it reflects
            // MobileControlMgr's current code.
            this.rawConnectQRCode.texture = MobileControlMgr.Instance.GetQRCodeTexture();
            this.imgConnectPhoneBgPanel.gameObject.SetActive(true);
        }

        /// <summary>
        /// Public entry that MobileControlMgr is given with the button's screen position, the path
        /// of a JPG of the QR code, and the caller's value. The transfer button passes an empty
        /// string.
        /// </summary>
        public void OpenFiletransferNoti(string value)
        {
            RectTransform btnFiletransferTRS = btnFiletransfer.GetComponent<RectTransform>();
            var corners = new Vector3[4];
            btnFiletransferTRS.GetWorldCorners(corners);

            // Corner 0 is the bottom-left and corner 2 the top-right, so together they give the
            // horizontal extent and the top edge.
            Vector3 screenPointCorners0 = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[0]);
            Vector3 screenPointCorners2 = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, corners[2]);

            // Example: corners at x 1200 and 1240 give a centre of 1220. A top edge at y 1050 on a
            // 1080px screen gives 1050 - 1080 + 6 = -24.
            screenPointCorners0.x = Mathf.RoundToInt(screenPointCorners0.x);
            screenPointCorners2.x = Mathf.RoundToInt(screenPointCorners2.x);
            // The Y value is converted from Unity's bottom-up screen coordinates to a top-down
            // offset, then nudged 6px. The X value is the horizontal centre of the button.
            screenPointCorners2.y = Mathf.RoundToInt(screenPointCorners2.y) - Screen.height + 6;

            LogHelper.Log("点击的位置x:" + (screenPointCorners0.x + screenPointCorners2.x) / 2 + "y:" + screenPointCorners2.y);

            Texture2D texture2d = MobileControlMgr.Instance.GetQRCodeTexture();
            string imgPath = Path.Combine(EltaTixEnviroment.Instance.TempDirectory, "connectPhoneTexture2d.jpg");
            // The QR texture is written to a fixed temp file each call, overwriting the previous
            // one.
            File.WriteAllBytes(imgPath, texture2d.EncodeToJPG());

            // The same centre X expression as in the log line is passed to MobileControlMgr.
            MobileControlMgr.Instance.SetPPTFileTransfer(imgPath, (screenPointCorners0.x + screenPointCorners2.x) / 2, screenPointCorners2.y, value);


        }

        /// <summary>
        /// 请求手机文件传输
        /// </summary>
        private void OnBtnFiletransferClick()
        {
            // The transfer button sends an empty value. Other callers of the public
            // OpenFiletransferNoti can pass their own.
            OpenFiletransferNoti(string.Empty);
        }


        /// <summary>
        /// 关闭连接手机界面
        /// </summary>
        public void OnBtnCloseConnectPannelClick()
        {
            // Public, so it can also be called from outside. It hides only the panel and leaves
            // the QR texture assigned.
            this.imgConnectPhoneBgPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// A pointer-down on the background closes the panel. Presses on the inner panel have their
        /// own listener, which does nothing.
        /// </summary>
        private void OnImgConnectPhoneBgPanelPointDown(PointerEventData eventData)
        {
            this.imgConnectPhoneBgPanel.gameObject.SetActive(false);
        }

        private void OnImgConnectPhonePanelPointDown(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Hover colour. Leaving restores the light grey, and pressing turns the text white.
        /// </summary>
        private void OnBtnConnectPhonePointEnter(PointerEventData eventData)
        {
            this._txtConnectPhone.color = new Color32(126, 206, 244, 255);
        }

        private void OnBtnConnectPhonePointExit(PointerEventData eventData)
        {
            this._txtConnectPhone.color = new Color32(221, 221, 221, 255);
        }

        private void OnBtnConnectPhonePointDown(PointerEventData eventData)
        {
            this._txtConnectPhone.color = new Color32(255, 255, 255, 255);
        }

        /// <summary>
        /// Release always restores the leave colour, even if the pointer is still over the button.
        /// </summary>
        private void OnBtnConnectPhonePointUp(PointerEventData eventData)
        {
            this.OnBtnConnectPhonePointExit(eventData);
        }
        #endregion

        /// <summary>
        /// 窗口化按钮
        /// </summary>
        private void OnBtnWindowmizeClick()
        {
            // Restores the normal window style. The button swap happens when WindowController
            // reports the style change.
            WindowController.Instance.ShowWnd(WStyle.Normal, true);
        }

        /// <summary>
        /// 最大化按钮
        /// </summary>
        private void OnBtnMaxmizeClick()
        {
            // The button swap is likewise left to OnWindowModeChangeNotify.
            WindowController.Instance.ShowWnd(WStyle.Max, true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_MaxWindow]);
        }

        /// <summary>
        /// 最小化按钮
        /// </summary>
        private void OnBtnMinimizeClick()
        {
            WindowController.Instance.ShowWnd(WStyle.Min, true); // 缩小软件改为后台
            // Stores when minimizing began. The close handler later subtracts
            // MinmizeSoftWareDuration from the reported use time.
            StatisticEventImpl.Instance.MinmizeSoftWareStartTime = Time.realtimeSinceStartup;
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_MinWindow]);
        }
        /// <summary>
        /// Shuts down in a fixed order: the LO parser is released only outside the editor, then the
        /// clipboard, then the main window is asked to close and the process is killed.
        /// </summary>
        void KillMainProcess()
        {
            // The LO parser is released only in a player build. Kill then ends the process without
            // going through Unity's normal quit.
            if (!Application.isEditor)
            {
                LOParseManager.Instance.DoRelease(true);
            }

            ClipboardManager.Instance.Release();
            System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
            if (process != null)
            {
                process.CloseMainWindow();
                process.Kill();
            }
        }
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void OnBtnCloseAppClick()
        {
            //统计计时结束软件运行时间
            try
            {
                // The close handler first reports use time, swallowing any statistics failure so
                // closing can continue. It then saves dirty files or quits directly. Example:
                // 3600s since start, a start time of 5s and 600s minimized report 2995.
                float OverSoftWareTime = Time.realtimeSinceStartup;
                // Reported use time is wall time since start minus the time spent minimized.
                float SoftWareDuration = OverSoftWareTime - StatisticEventImpl.Instance.StartSoftWareTime -
                                         StatisticEventImpl.Instance.MinmizeSoftWareDuration;
                Dictionary<string, string> infomap = new Dictionary<string, string>();
                infomap.Add("SoftwareUseTime", SoftWareDuration.ToString());
                StatisticManager.Instance.StatisticEventMap(
                    StatisticEventImpl.Instance.statisticData[StatisticEventType.Close], infomap);
            }
            catch (Exception e)
            {
                Debug.Log(string.Format("## Uni Output ## cls:DlgMain func:OnBtnCloseAppClick Exceptioninfo:{0}", e));
            }
            // Stays true when there are no files or no dirty files, which means quitting happens
            // right away below.
            bool flag = true;
            if (FileManager.Instance.FileCount > 0)
            {
                // Dirty files are collected first because saving or closing files can change
                // FileManager's list while it is being walked.
                List<FileInstance> filteredDirtyFileList = new List<FileInstance>(); // 规避关闭文件引起的fileList的变化
                for (int i = 0; i < FileManager.Instance.FileCount; i++)
                {
                    FileInstance file = FileManager.Instance.GetFile(i);
                    if (FileManager.Instance.GetFileIsDirty(file))
                    {
                        filteredDirtyFileList.Add(file);
                    }
                }
                if (filteredDirtyFileList.Count > 0)
                {
                    // When anything needs saving, quitting is deferred to
                    // SaveFile_BatchSaveCompeleted. The app stays open if the batch does not
                    // finish as Compeleted.
                    flag = false;
                    // The handler is added before BatchSave starts, so a batch that finishes
                    // synchronously still reaches it.
                    SaveFile.BatchSaveCompeleted += new EventHandler<BatchSaveFileArgs>(SaveFile_BatchSaveCompeleted);
                    SaveFile.BatchSave(filteredDirtyFileList, "");
                }
            }
            // Inside the editor nothing is released or killed, so the close button only reports
            // statistics there.
            if (flag)
            {
                if (!Application.isEditor)
                {
                    AppManager.Instance.Release();
                    // The process is killed only when _updateQuitFlag is set. The flag is cleared
                    // first so the kill path runs once.
                    if (AppManager._updateQuitFlag)
                    {
                        // With the flag clear, only AppManager.Release runs and the process is not
                        // killed here.
                        AppManager._updateQuitFlag = false;
                        KillMainProcess();
                    }
                }
            }
        }

        void SaveFile_BatchSaveCompeleted(object sender, BatchSaveFileArgs e)
        {
            // The handler unsubscribes first, so repeated close clicks do not stack quit attempts
            // from earlier batches.
            SaveFile.BatchSaveCompeleted -= SaveFile_BatchSaveCompeleted;
            // Any result other than Compeleted leaves the app running, with the files open as they
            // were.
            if (e.Result == BatchOperationResult.Compeleted)
            {
                LogHelper.Log("## Uni Output ## module:3DPPTEditor cls:DlgMain func:OnBtnCloseAppClick info: Directly Quit ");
                if (!Application.isEditor)
                {
                    AppManager.Instance.Release();
                    if (AppManager._updateQuitFlag)
                    {
                        AppManager._updateQuitFlag = false;
                        KillMainProcess();
                    }
                }
            }
        }
        /// <summary>
        /// 显示编辑区
        /// </summary>
        private void OnShowEditEvent()
        {
            // Showing and hiding the edit area both report the same OnekeyOpen statistic.
            ShowEditArea(true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_OnekeyOpen]);
        }

        /// <summary>
        /// 隐藏换编辑区
        /// </summary>
        private void OnHideEditEvent()
        {
            ShowEditArea(false);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_OnekeyOpen]);
        }

        private void OnActionClicked(object sender, EventArgs e)
        {
            // make action menu in auto hide area, when not showing.
            this.OnSwitchToMenuBar(typeof(AnimationMenuBar));
        }

        /// <summary>
        /// Pins the edit area open or collapses it. The mask image is enabled for the slide, and
        /// the toggle listeners are switched so that collapsed mode reopens the panel on tab
        /// clicks.
        /// </summary>
        private void ShowEditArea(bool show)
        {
            _isShowEditArea = show;

            _hideEditArea.gameObject.SetActive(_isShowEditArea);
            _showEditArea.gameObject.SetActive(!_isShowEditArea);

            ShowEditPanelMaskImage(true);

            if (_isShowEditArea)
            {
                // The auto-show listener is only wanted while the edit area is collapsed. It is
                // removed here so toggles do not re-trigger EditPanelMove when the area is pinned
                // open.
                _menuBarToggle?.Values?.ToList().ForEach(info=> info.toggle?.onValueChanged.RemoveListener(MenuBarOnValueChanged));
            }
            else
            {
                // While the area is collapsed, clicking any menu toggle slides the panel out
                // temporarily.
                _menuBarToggle?.Values?.ToList().ForEach(info => info.toggle?.onValueChanged.AddListener(MenuBarOnValueChanged));
            }
            // The actual slide is delegated to EditPanelMove with animation, which returns at once
            // if the panel is already in the requested state.
            EditPanelMove(_isShowEditArea);
        }

        /// <summary>
        /// The last tween started by EditPanelMove. It is kept so a running slide can be rewound or
        /// completed immediately.
        /// </summary>
        private Tween _editPanelTween = null;
        /// <summary>
        /// _editPanelIsShow tracks the target state of the tween, not the current position. When
        /// fast is true, the tween is completed at once and the flag is resynced from activeSelf.
        /// </summary>
        private void EditPanelMove(bool show, bool fast = false)
        {
            // The panel is shown by sliding down from above and hidden by sliding back up, each
            // over 0.3s. Example: a 120px-tall panel at local y 60 moves to -60 when shown.
            if (_editPanelIsShow == show) return;

            Rect editRect = _editPanel.GetComponent<RectTransform>().rect;

            if (show)
            {
                // If an animation is still running, it is rewound to its start and the flag
                // flipped back. The next block then starts a fresh tween from the panel's original
                // position, so repeated clicks cannot drift it.
                if (_editPanelTween != null && _editPanelTween.IsPlaying())
                {
                    // Rewind puts the panel back at the tween's start position.
                    _editPanelTween.Rewind();
                    _editPanelIsShow = !_editPanelIsShow;
                }
                if (!_editPanelIsShow)
                {
                    _editPanelIsShow = true;
                    _editPanel.gameObject.SetActive(true);
                    // Showing slides down by the panel height. The mask image stays on during the
                    // slide and is turned off when the tween completes.
                    _editPanelTween = DOLocalMoveY(_editPanel, _editPanel.localPosition.y - editRect.height).OnComplete(() =>
                    {
                        // The completion callback runs only if the tween finishes. A rewind in the
                        // meantime skips it.
                        ShowEditPanelMaskImage(false);
                    });
                }
               
            }
            else
            {
                if (_editPanelTween != null && _editPanelTween.IsPlaying())
                {
                    _editPanelTween.Rewind();
                    _editPanelIsShow = !_editPanelIsShow;
                }
                if(_editPanelIsShow)
                {
                    _editPanelIsShow = false;
                    // Hiding slides up by the panel height and deactivates the panel only on
                    // completion, so it stays visible while it moves.
                    _editPanelTween = DOLocalMoveY(_editPanel, _editPanel.localPosition.y + editRect.height);
                    // The callback is attached after the tween is stored, and DOTween still runs
                    // it when the tween completes.
                    _editPanelTween.OnComplete(() =>
                    {
                        _editPanel.gameObject.SetActive(false);
                        ShowEditPanelMaskImage(false);
                    });
                }                
            }

            // This runs even when neither branch started a tween. Because of the early return
            // above, that case cannot occur unless a rewind flipped the flag back to the requested
            // state.
            if (fast)
            {
                // Complete jumps to the end and runs OnComplete, so a fast hide deactivates the
                // panel at once. The flag is then read back from the panel's active state.
                _editPanelTween.Complete();
                _editPanelIsShow = _editPanel.gameObject.activeSelf;
            }

        }

        /// <summary>
        /// A missing mask image is tolerated, and the call does nothing then.
        /// </summary>
        private void ShowEditPanelMaskImage(bool show)
        {
            if(_editPanelMaskImage != null)
            _editPanelMaskImage.enabled = show;
        }
        
        /// <summary>
        /// Wraps DOTween's DOLocalMoveY with a 0.3s default. It returns null for a null transform,
        /// and EditPanelMove calls OnComplete and Complete on that result.
        /// </summary>
        private Tween DOLocalMoveY(Transform trans, float endValue, float time = 0.3f)
        {
            if (trans != null)
            {
                return trans.DOLocalMoveY(endValue, time);
            }
            return null;
        }

        /// <summary>
        /// When code switches the menu through OnSwitchToMenuBar, _isCodeSwitchToMenuBar swallows
        /// exactly one toggle-on event, so the collapsed panel does not pop open for it.
        /// </summary>
        void MenuBarOnValueChanged(bool ison)
        {
            // Only toggle-on events matter, and only while the area is collapsed. Turning a tab
            // off, or any change while pinned open, is ignored.
            if (ison && !_isShowEditArea)
            {
                if (_isCodeSwitchToMenuBar)
                {
                    _isCodeSwitchToMenuBar = false;
                }
                else
                {
                    EditPanelMove(true);
                }
            }
        }

        /// <summary>
        /// Runs for the mouse events the base class forwards. It only acts while the dialog's own
        /// object is active.
        /// </summary>
        protected override void OnMouseEvent(MouseManager.ResonseInfo eventinfo)
        {
            base.OnMouseEvent(eventinfo);
            if (this.gameObject.activeSelf)
            {
                // With the edit area collapsed, any click outside the edit panel, the menu tabs
                // and the show button snaps the panel shut without animation.
                if (!_isShowEditArea && (eventinfo.objTarget == null || 
                    (!eventinfo.objTarget.transform.IsChildOf(_editPanel) &&
                    !eventinfo.objTarget.transform.IsChildOf(_menuPanel) &&
                    !eventinfo.objTarget.Equals(_showEditArea.gameObject))
                    ))
                {
                    // Passing fast=true snaps the panel shut without the 0.3s slide.
                    EditPanelMove(false, true);
                }
            }
        }
        /// <summary>
        /// bind menu bar to menu toggle
        /// </summary>
        private Transform BindMenuBar<T>(string toggleName, string menuBarName, bool active = true) where T : MenuBarBase
        {
            // The menubar component is created on demand. If the node is missing, a toggle is
            // still recorded, but with a null menubar.
            Transform foundTran = transform.FindDeepChild(menuBarName);
            // Stays null when the menubar node is missing. OnSwitchToMenuBar then returns null for
            // this type.
            T foundMenubar = default(T);
            if (foundTran != null)
            {
                foundMenubar = foundTran.GetOrAddComponent<T>();
                // Menubars can request tab switches themselves through this event, which goes to
                // the same OnSwitchToMenuBar used by code and input handlers.
                foundMenubar.onSwitchToMenu += this.OnSwitchToMenuBar;
            }
            // A second bind of the same menubar type overwrites the earlier entry in
            // _menuBarToggle.
            Toggle foundToggle = this.transform.FindDeepChildComponent<Toggle>(toggleName);
            if (foundToggle == null)
            {
                LogHelper.Log("Can't get menu bar toggle. Menu bar is " + typeof(T));
            }
            else
            {
                // record menubar-toggle record
                _menuBarToggle[typeof(T)] = new MenuBarInfo { menubar = foundMenubar, toggle = foundToggle };

                // enable toggle state only
                foundToggle.gameObject.SetActive(active);
            }
            return foundTran;
        }

        /// <summary>
        /// Returns the bound menubar whether or not a switch happened. Example: if Format is
        /// already on, the FormatMenuBar is returned and nothing changes.
        /// </summary>
        public MenuBarBase OnSwitchToMenuBar(Type menuBarType)
        {
            MenuBarInfo menuBarToggle;

            // The switch happens only when the toggle exists and is off. A hidden toggle is
            // re-activated first, so switching to an unavailable bar makes its tab visible.
            if (_menuBarToggle.TryGetValue(menuBarType, out menuBarToggle)                  // find target menubar
                && menuBarToggle.toggle != null
                && !menuBarToggle.toggle.isOn)                                              // if this is not toggled, then switch to it
            {
                // Turning isOn on lets the toggle group switch the other tabs off. Each switch
                // therefore goes through one toggle-on event.
                if (!menuBarToggle.toggle.gameObject.activeSelf)
                {
                    menuBarToggle.toggle.gameObject.SetActive(true);
                }
                // This flag must be set before isOn changes, because setting isOn raises
                // onValueChanged synchronously into MenuBarOnValueChanged.
                if (!_isShowEditArea) _isCodeSwitchToMenuBar = true;
                // Setting isOn raises onValueChanged right away, which runs MenuBarOnValueChanged
                // while _isCodeSwitchToMenuBar is still set.
                menuBarToggle.toggle.isOn = true;
            }
            // If the type was never bound, TryGetValue leaves the struct at its default and this
            // returns null. Callers that cast and call a method on the result would throw.
            return menuBarToggle.menubar;
        }

        /// <summary>
        /// A struct, so TryGetValue on a missing key yields an entry with both fields null instead
        /// of throwing.
        /// </summary>
        private struct MenuBarInfo
        {
            public MenuBarBase menubar;
            public Toggle toggle;
        }
        #region left and center container


        /// <summary>
        /// Group key -&gt; dialogs stacked in the left panel. Higher keys sit on top, and only the
        /// top group is meant to be visible.
        /// </summary>
        private Dictionary<int, List<DlgBase>> dicLeftContainerDlgs = new Dictionary<int, List<DlgBase>>();

        /// <summary>
        /// Same group layout as the left map: higher keys sit on top, and only the top group is
        /// meant to be visible.
        /// </summary>
        private Dictionary<int, List<DlgBase>> dicRightContainerDlgs = new Dictionary<int, List<DlgBase>>();

        /// <summary>
        /// Example: with only group 0 present, key is 0, so a dialog without CalcCornerPos goes
        /// into the oblique container and joins group 0. With groups 0 and 1, it joins group 1 in
        /// the plain container and group 0 is hidden. With an empty map, key is -1 and the dialog
        /// starts a group -1.
        /// </summary>
        public void AppendInRightContainer(DlgBase dlg)
        {
            if (dlg != null)
            {
                this.RemoveFromRightContainer(dlg);
                int key = GetMaxKey(dicRightContainerDlgs);
                CalcCornerPos calcCornerPos = dlg.GetComponent<CalcCornerPos>();
                // Append uses the current top key without incrementing it. That means the oblique
                // container is chosen only when the top group is already key 0, and never for a
                // dialog that carries CalcCornerPos.
                if (key == 0 && transRightObliqueContainer != null && !calcCornerPos)
                {
                    // Sibling index 0 makes it the first child of the oblique container. Unity
                    // draws later siblings on top of it.
                    dlg.transform.SetParent(transRightObliqueContainer, false);
                    dlg.transform.SetSiblingIndex(0);
                }
                else if (transRightContainer != null)
                {
                    dlg.transform.SetParent(transRightContainer, false);
                }
                if (!dicRightContainerDlgs.ContainsKey(key))
                {
                    dicRightContainerDlgs.Add(key, new List<DlgBase>() { dlg });
                }
                else
                {
                    if (!dicRightContainerDlgs[key].Contains(dlg))
                    {
                        dicRightContainerDlgs[key].Add(dlg);
                    }
                }
                // Every group except the one just joined is hidden, so only the top group stays
                // visible. Lists are walked back to front, so the newest dialogs are hidden first.
                List<DlgBase> lastDlgs = new List<DlgBase>();
                foreach (var groupId in dicRightContainerDlgs.Keys)
                {
                    if (groupId == key) continue;
                    for (int i = 0; i < dicRightContainerDlgs[groupId].Count; i++)
                    {
                        lastDlgs.Add(dicRightContainerDlgs[groupId][i]);
                    }
                }
                for (int i = lastDlgs.Count - 1; i >= 0; i--)
                {
                    UIManager.Instance.ShowDlg(lastDlgs[i], false);
                }

            }
        }

        /// <summary>
        /// Opens a new top group for the dialog. Example: an empty map gives key 0, and a map with
        /// groups 0 and 1 gives key 2. Nothing happens at all while transRightContainer is null,
        /// even in the oblique case.
        /// </summary>
        public void ShowInRightContainer(DlgBase dlg)
        {
            if (dlg != null && transRightContainer != null)
            {
                this.RemoveFromRightContainer(dlg);
                int key = GetMaxKey(dicRightContainerDlgs);
                key++;
                // Key 0 is reached only when the map was empty, so only the first group ever goes
                // into the oblique container. Every later group goes into the plain container.
                if (key == 0 && transRightObliqueContainer != null)
                {
                    // Unlike AppendInRightContainer, the sibling order is left unchanged here.
                    dlg.transform.SetParent(transRightObliqueContainer, false);
                }
                else if (transRightContainer != null)
                {
                    dlg.transform.SetParent(transRightContainer, false);
                }

                // Everything already stacked is hidden before the new dialog gets its own group.
                // The new dialog itself is not in any list yet, so it stays as shown.
                List<DlgBase> showingList = new List<DlgBase>();
                // Every group is hidden, including the top one, because the new dialog will form a
                // group above all of them.
                foreach (var groupId in dicRightContainerDlgs.Keys)
                {
                    for (int i = 0; i < dicRightContainerDlgs[groupId].Count; i++)
                    {
                        showingList.Add(dicRightContainerDlgs[groupId][i]);
                    }
                }
                for (int i = showingList.Count - 1; i >= 0; i--)
                {
                    UIManager.Instance.ShowDlg(showingList[i], false);
                }
                if (!dicRightContainerDlgs.ContainsKey(key))
                {
                    dicRightContainerDlgs.Add(key, new List<DlgBase>() { dlg });
                }
                else
                {
                    // Unlike Append, this path does not check for duplicates. It relies on
                    // RemoveFromRightContainer above having already removed the dialog from every
                    // group.
                    dicRightContainerDlgs[key].Add(dlg);
                }

                // Only the right side narrows the note panel. ShowInLeftContainer has no matching
                // call.
                NoteManager.Instance.NarrowNotePanel();
            }
        }

        /// <summary>
        /// Removes the dialog from its group, then shows either its remaining group mates or the
        /// new top group. Removing a dialog that is in no group shows nothing.
        /// </summary>
        public void RemoveFromRightContainer(DlgBase dlg)
        {
            if (dlg != null)
            {
                // -1 is never a live group key after a removal that found the dialog, so when the
                // dialog was in no group nothing is re-shown.
                int showTargetKey = -1;
                // GetBelongKey returns the first group holding the dialog. Adds remove the dialog
                // first, so it is held in one group at most.
                int belongKey = GetBelongKey(dicRightContainerDlgs, dlg);
                if (belongKey >= 0)
                {
                    RemoveExistDlg(dicRightContainerDlgs, dlg);
                    // If the dialog's group still has members, that group is re-shown. If the
                    // group emptied and was dropped, the new top group is revealed instead.
                    // Example: groups {0,1}, removing the last dialog of group 1 re-shows group 0.
                    if (dicRightContainerDlgs.ContainsKey(belongKey))
                    {
                        showTargetKey = belongKey;
                    }
                    else
                    {
                        showTargetKey = this.GetMaxKey(dicRightContainerDlgs);
                    }
                }
                // These ShowDlg calls pass no visibility argument, while the hide calls elsewhere
                // pass false.
                List<DlgBase> showDlgBases = new List<DlgBase>();
                if (dicRightContainerDlgs.ContainsKey(showTargetKey))
                {
                    for (int i = 0; i < dicRightContainerDlgs[showTargetKey].Count; i++)
                    {
                        showDlgBases.Add(dicRightContainerDlgs[showTargetKey][i]);
                    }
                }

                for (int i = 0; i < showDlgBases.Count; i++)
                {
                    UIManager.Instance.ShowDlg(showDlgBases[i]);
                }
            }
        }

        /// <summary>
        /// 放置左侧排列的面板，并且后续打开的面板在前方。
        /// </summary>
        public void AppendInLeftContainer(DlgBase dlg)
        {
            // Same grouping as AppendInRightContainer, except that the dialog's sibling order in
            // the oblique container is not changed.
            if (dlg != null)
            {
                this.RemoveFromLeftContainer(dlg);
                int key = GetMaxKey(dicLeftContainerDlgs);
                CalcCornerPos calcCornerPos = dlg.GetComponent<CalcCornerPos>();
                if (key == 0 && transLeftObliqueContainer != null && !calcCornerPos)
                {
                    dlg.transform.SetParent(transLeftObliqueContainer, false);
                }
                else if (transLeftContainer != null)
                {
                    dlg.transform.SetParent(transLeftContainer, false);
                }
                if (!dicLeftContainerDlgs.ContainsKey(key))
                {
                    dicLeftContainerDlgs.Add(key, new List<DlgBase>() { dlg });
                }
                else
                {
                    if (!dicLeftContainerDlgs[key].Contains(dlg))
                    {
                        dicLeftContainerDlgs[key].Add(dlg);
                    }
                }
                List<DlgBase> lastDlgs = new List<DlgBase>();
                foreach (var groupId in dicLeftContainerDlgs.Keys)
                {
                    if (groupId == key) continue;
                    for (int i = 0; i < dicLeftContainerDlgs[groupId].Count; i++)
                    {
                        lastDlgs.Add(dicLeftContainerDlgs[groupId][i]);
                    }
                }
                for (int i = lastDlgs.Count - 1; i >= 0; i--)
                {
                    UIManager.Instance.ShowDlg(lastDlgs[i], false);
                }

            }
        }

        /// <summary>
        /// 暂时放置面板，显示之后可以用 this.RemoveFromLeftContainer返回原来排列的面板。
        /// </summary>
        public void ShowInLeftContainer(DlgBase dlg)
        {
            // Same rules as ShowInRightContainer, without the note panel call. Key 0, and so the
            // oblique container, is reached only when the left map is empty.
            if (dlg != null && transLeftContainer != null)
            {
                this.RemoveFromLeftContainer(dlg);
                int key = GetMaxKey(dicLeftContainerDlgs);
                key++;
                if (key == 0 && transLeftObliqueContainer != null)
                {
                    dlg.transform.SetParent(transLeftObliqueContainer, false);
                }
                else if (transLeftContainer != null)
                {
                    dlg.transform.SetParent(transLeftContainer, false);
                }
                List<DlgBase> showingList = new List<DlgBase>();
                foreach (var groupId in dicLeftContainerDlgs.Keys)
                {
                    for (int i = 0; i < dicLeftContainerDlgs[groupId].Count; i++)
                    {
                        showingList.Add(dicLeftContainerDlgs[groupId][i]);
                    }
                }
                for (int i = showingList.Count - 1; i >= 0; i--)
                {
                    UIManager.Instance.ShowDlg(showingList[i], false);
                }
                if (!dicLeftContainerDlgs.ContainsKey(key))
                {
                    dicLeftContainerDlgs.Add(key, new List<DlgBase>() { dlg });
                }
                else
                {
                    dicLeftContainerDlgs[key].Add(dlg);
                }
            }
        }

        public void RemoveFromLeftContainer(DlgBase dlg)
        {
            if (dlg != null)
            {
                // Same rule as RemoveFromRightContainer: -1 means the dialog was in no group, so
                // no group is re-shown.
                int key = -1;
                // Example: groups 0 and 1 with one dialog in group 1. Removing it drops group 1,
                // GetMaxKey returns 0 and group 0 is shown again.
                int belongKey = GetBelongKey(dicLeftContainerDlgs, dlg);
                if (belongKey >= 0)
                {
                    RemoveExistDlg(dicLeftContainerDlgs, dlg);
                    if (dicLeftContainerDlgs.ContainsKey(belongKey))
                    {
                        key = belongKey;
                    }
                    else
                    {
                        key = GetMaxKey(dicLeftContainerDlgs);
                    }
                }
                List<DlgBase> showDlgBases = new List<DlgBase>();
                if (dicLeftContainerDlgs.ContainsKey(key))
                {
                    for (int i = 0; i < dicLeftContainerDlgs[key].Count; i++)
                    {
                        showDlgBases.Add(dicLeftContainerDlgs[key][i]);
                    }
                }

                for (int i = 0; i < showDlgBases.Count; i++)
                {
                    UIManager.Instance.ShowDlg(showDlgBases[i]);
                }
            }
        }

        /// <summary>
        /// Returns the highest group key in use, or -1 when the map is null or empty. ShowIn
        /// methods add one to it to open a new group above the others, and Append methods reuse it
        /// to join the current top group.
        /// </summary>
        private int GetMaxKey(Dictionary<int, List<DlgBase>> dic)
        {
            // Starts at -1, so any real key, including 0, replaces it. The ShowIn methods turn an
            // empty map into key 0.
            int key = -1;
            if (dic != null)
            {
                foreach (var groupId in dic.Keys)
                {
                    if (groupId > key)
                    {
                        key = groupId;
                    }
                }
            }

            return key;
        }

        /// <summary>
        /// Returns the first group containing the dialog, or -1. A dialog is expected to sit in at
        /// most one group, because each add removes it first.
        /// </summary>
        private int GetBelongKey(Dictionary<int, List<DlgBase>> dic, DlgBase dlg)
        {
            // Returns at the first group that contains the dialog. Dictionary order decides which
            // group that is if the dialog were somehow in several.
            int key = -1;
            if (dic != null && dlg != null)
            {
                foreach (var groupId in dic.Keys)
                {
                    if (dic[groupId].Contains(dlg))
                    {
                        key = groupId;
                        break;
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Groups left empty are collected and removed after the loop, because removing keys from a
        /// Dictionary while enumerating it throws.
        /// </summary>
        private void RemoveExistDlg(Dictionary<int, List<DlgBase>> dic, DlgBase dlg)
        {
            // Every group is searched, so a dialog listed in more than one group is removed from
            // all of them.
            if (dic != null && dlg != null)
            {
                List<int> emptyKeys = null;
                foreach (var groupId in dic.Keys)
                {
                    if (dic[groupId].Contains(dlg))
                    {
                        dic[groupId].Remove(dlg);
                    }
                    // This also drops any group that was already empty, not only the one the
                    // dialog left.
                    if (dic[groupId].Count == 0)
                    {
                        // The key list is allocated only when some group is empty, so a removal
                        // that empties nothing allocates nothing extra.
                        if (emptyKeys == null)
                        {
                            emptyKeys = new List<int>();
                        }
                        emptyKeys.Add(groupId);
                    }
                }
                if (emptyKeys != null && emptyKeys.Count > 0)
                {
                    for (int i = 0; i < emptyKeys.Count; i++)
                    {
                        dic.Remove(emptyKeys[i]);
                    }
                }

            }
        }
        #endregion

        #region 焦点
        /// <summary>
        /// While focused, this dialog is registered as a keyboard target, and
        /// OnKeyboardEventListener receives its key events.
        /// </summary>
        public override void GotFocus()
        {
            KeyboardInputControl.Instance.AddResponseKeyboardTarget(this.gameObject, OnKeyboardEventListener);
        }

        /// <summary>
        /// Unregistering stops the switch-file shortcut and the forwarding to the keyboard
        /// responder until focus returns.
        /// </summary>
        public override void LostFocus()
        {
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(this.gameObject);
        }

        #endregion

        /// <summary>
        /// The Format tab's visibility is updated first. Then any non-empty selection switches to
        /// Format, which also reopens the collapsed panel unless the code-switch flag swallows the
        /// event.
        /// </summary>
        private void OnSelectedItemsChange(List<BaseInstance> items)
        {
            // Selection changes are ignored while the dialog is hidden, for example during
            // playback.
            if (!this.gameObject.activeSelf)
                return;
            //current select items
            JudgeFormatMenuBarShow(items);
            // The returned menubar is not used. The call is made only for its switching effect.
            if (items != null && items.Count > 0)
            {
                MenuBarBase menuBarBase = this.OnSwitchToMenuBar(typeof(FormatMenuBar));
            }
        }

        /// <summary>
        /// Looks for the first bound entry whose menubar is a FormatMenuBar and shows or hides its
        /// tab. Entries with a null menubar never match.
        /// </summary>
        private void JudgeFormatMenuBarShow(List<BaseInstance> items)
        {
            // With nothing selected the Format tab is hidden. If it was the active tab with a
            // child bar open, the view first falls back to Start and that child bar is destroyed.
            if (items == null || items.Count == 0)
            {
                // With an empty selection, the Format tab is hidden and the active view falls back
                // to Start before the child bar is destroyed.
                for (int i = 0; i < _menuBarToggle.Count; i++)
                {
                    var menuBarInfo = _menuBarToggle.ElementAt(i);
                    if (menuBarInfo.Value.menubar is FormatMenuBar)
                    {
                        if (menuBarInfo.Value.toggle.isOn)
                        {
                            if (menuBarInfo.Value.menubar.gameObject.activeSelf)
                            {
                                // Start is switched on before the Format child bar is destroyed,
                                // so the toggle group turns Format off first.
                                this.OnSwitchToMenuBar(typeof(StartMenuBar));
                                FormatMenuBar has = menuBarInfo.Value.menubar as FormatMenuBar;
                                has.DestroyShowingChildMenuBar();
                            }
                        }
                        menuBarInfo.Value.toggle.gameObject.SetActive(false);
                        break;
                    }
                }
            }
            else
            {
                // With a selection, the tab is only re-activated. Which tab is on is left to
                // OnSelectedItemsChange.
                for (int i = 0; i < _menuBarToggle.Count; i++)
                {
                    var menuBarInfo = _menuBarToggle.ElementAt(i);
                    if (menuBarInfo.Value.menubar is FormatMenuBar)
                    {
                        if (!menuBarInfo.Value.toggle.gameObject.activeSelf)
                        {
                            menuBarInfo.Value.toggle.gameObject.SetActive(true);
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called from the tips text's localization event. The panel height is adjusted by the
        /// difference between the text's preferred height and its current rect height.
        /// </summary>
        private void SetMobilePanelHeight()
        {
            if (imgConnectPhonePanel != null)
            {
                RectTransform rect = imgConnectPhonePanel.transform.Find("BottomLeftDescTips") as RectTransform;
                Text bottomLeftDescTips = rect.GetComponent<Text>();

                if (bottomLeftDescTips == null)
                    rect.gameObject.AddComponent<Text>();

                // The panel grows or shrinks by however much the tips text's preferred height
                // differs from its current rect. This runs each time the localized content is set.
                float distance = bottomLeftDescTips.preferredHeight - rect.sizeDelta.y;

                // Example: a preferred height of 80 against a rect height of 60 adds 20 to the
                // panel. A preferred height of 50 takes 10 away.
                Vector2 imageSize = imgConnectPhonePanel.rectTransform.sizeDelta;

                imageSize.y += distance;

                imgConnectPhonePanel.rectTransform.sizeDelta = imageSize;
            }
        }
    }
}
