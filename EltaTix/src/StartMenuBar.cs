/*
 * Drives the start tab of the editor's menu ribbon. It finds its buttons under a left and a right
 * container, loads extra text, paragraph and shortcut-insert bars from asset bundles, and routes
 * clicks to opening files, adding pages, playback, clipboard actions and dialogs. It keeps the
 * interactable state of the play, paste, cut and copy buttons in step with the open file by
 * listening to file, page, selection, focus, 3D text editing and clipboard events. Every
 * subscription made in Awake is removed again in OnDestroy. Feature flags from ModuleUIManager
 * decide which parts are shown, and most clicks also report a statistics event.
 */
using Autofac;
using PriviZo.DataProvider;
using PriviZo.Clipboard;
using PriviZo.Statistic;
using PriviZo.UndoRedo;
using GalroRo;
using SylaTec;
using ND3DPPTEventBus;
using PriviZo.PPTPage;
using SVGImporter;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Sealed ribbon bar built on MenuBarBase; OnInitialise wires up the UI and SetLanguage fills
    /// in localized labels and hover tips.
    /// </summary>
    internal sealed class StartMenuBar : MenuBarBase
    {

        /// <summary>
        /// Label of the open button, set from the localized open text in SetLanguage.
        /// </summary>
        private Text _textOpen;
        /// <summary>
        /// Label on the more-play button. It shows which play mode is chosen and is rewritten by
        /// SetPlayText and SetLanguage.
        /// </summary>
        private Text _textPlay;

        /// <summary>
        /// 切换模板按钮
        /// </summary>
        private Button btnDisplayTemplate;

        /// <summary>
        /// Label under the template button, looked up in OnInitialise.
        /// </summary>
        private Text textDisplayTemplate;

        /// <summary>
        /// 粘贴按钮
        /// </summary>
        private Button _btnPaste;

        /// <summary>
        /// 剪切按钮
        /// </summary>
        private Button _btnCut;

        /// <summary>
        /// 复制按钮
        /// </summary>
        private Button _btnCopy;

        /// <summary>
        /// 格式按钮
        /// </summary>
        private Button _btnFormat;

        /// <summary>
        /// Labels of the four clipboard-panel buttons. They stay null when the clipboard panel is
        /// missing.
        /// </summary>
        private Text _txtBtnPaste;
        private Text _txtBtnCut;
        private Text _txtBtnCopy;
        private Text _txtBtnFormat;

        /// <summary>
        /// Background/scene button on the right container. It is also answered in
        /// RequestThemeAndTransitionCallback.
        /// </summary>
        private Button _changeScene;
        private Button _btnTransition;
        private Button _btnOpen;
        /// <summary>
        /// Of the two play buttons, SetPlayText keeps only the chosen one active, and SetLanguage
        /// reads which one is active to pick the label.
        /// </summary>
        private Button _btnPlayBegin;
        private Button _btnPlayNowOn;
        private Button _btnMorePlay;

        /// <summary>
        /// Finds and binds every control after the base class has initialised. It then sets the
        /// first paste, copy and cut state from the current file and clipboard.
        /// </summary>
        protected override void OnInitialise()
        {
            base.OnInitialise();
            var rootTransform = this.transform;
            var leftContainer = rootTransform.Find("LeftContainer");
            {
                // Paths are relative to the left container, while the BindButton paths are
                // relative to this object's root. That is why the create button's path begins with
                // "LeftContainer/".
                _btnOpen = leftContainer.FindDeepChildComponent<Button>("EditCommonPanel/BtnOpenPanel/BtnOpen");
                _btnOpen.onClick.AddListener(OnBtnOpenClick);
                BindButton("LeftContainer/EditCommonPanel/BtnCreatePanel/BtnCreate", OnBtnCreateClick);
                _textOpen = leftContainer.FindDeepChildComponent<Text>("EditCommonPanel/BtnOpenPanel/BtnOpen/Text");

                _btnPlayBegin = leftContainer.FindDeepChildComponent<Button>("EditCommonPanel/BtnPlayPanel/BtnBeginPlay");
                _btnPlayBegin.onClick.AddListener(OnBtnPlayBegin);
                // When the bar is built, the play buttons are enabled only if a file is open; page
                // count is not checked here. Later file and page events refine the state.
                _btnPlayBegin.interactable = FileManager.Instance.CurrentFile != null;
                _btnPlayNowOn = leftContainer.FindDeepChildComponent<Button>("EditCommonPanel/BtnPlayPanel/BtnNowOnPlay");
                _btnPlayNowOn.onClick.AddListener(OnBtnPlayNowOn);
                _btnPlayNowOn.interactable = FileManager.Instance.CurrentFile != null;
                _btnMorePlay = leftContainer.FindDeepChildComponent<Button>("EditCommonPanel/BtnPlayPanel/BtnMorePlay");
                _btnMorePlay.onClick.AddListener(OnBtnMorePlay);
                _btnMorePlay.interactable = FileManager.Instance.CurrentFile != null;
                _textPlay = leftContainer.FindDeepChildComponent<Text>("EditCommonPanel/BtnPlayPanel/BtnMorePlay/Text");

                var panel = leftContainer.Find("EditCommonPanel/Panel");
                // Showing the clipboard panel depends on a feature flag. If the panel is missing,
                // the ?. chain leaves the four clipboard buttons null, and later methods check for
                // that.
                panel?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuClipbrd"));
                _btnPaste = panel?.Find("BtnPaste").GetComponent<Button>();
                _btnPaste?.onClick.AddListener(OnBtnPasteClick);
                _txtBtnPaste = panel?.Find("BtnPaste/Text").GetComponent<Text>();

                _btnCut = panel?.Find("BtnCut").GetComponent<Button>();
                _btnCut?.onClick.AddListener(OnBtnCutClick);
                _txtBtnCut = panel?.Find("BtnCut/Text").GetComponent<Text>();

                _btnCopy = panel?.Find("BtnCopy").GetComponent<Button>();
                _btnCopy?.onClick.AddListener(OnBtnCopyClick);
                _txtBtnCopy = panel?.Find("BtnCopy/Text").GetComponent<Text>();

                _btnFormat = panel?.Find("BtnFormat").GetComponent<Button>();
                _btnFormat?.onClick.AddListener(OnBtnFormatClick);
                _txtBtnFormat = panel?.Find("BtnFormat/Text").GetComponent<Text>();

                // Each bar is loaded from a streaming-assets bundle and added as a child of the
                // left container. A failed load returns null, so the ?. keeps the flag call from
                // throwing.
                var textMenuBar = BindMenuBar<TextMenuBar>(leftContainer, Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/textmenubar.ab"));
                textMenuBar?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuTextMenuBar"));

                var paragraphMenuBar = BindMenuBar<ParagraphMenuBar>(leftContainer, Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/textparagraphmenubar.ab"));
                paragraphMenuBar?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuTextParagraphMenuBar"));

                // Unlike the text and paragraph bars, which are always loaded and then shown or
                // hidden, the shortcut-insert bar is loaded only when its flag is on.
                if (ModuleUIManager.Instance.IsItemActive("StartMenuShortcutInsertMenuBar"))
                {
                    var shortcutInsertMenubar = BindMenuBar<ShortcutInsertMenubar>(leftContainer, Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/shortcutinsertmenubar.ab"));
                }

            }

            var rightContainer = rootTransform.Find("RightContainer");
            {
                // BindButton may return null, hence the ?. before toggling visibility by flag.
                _changeScene = BindButton("RightContainer/EditBackgroundPanel", OnBtnChangeScene);
                _changeScene?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuEditBackgroundPanel"));

                _btnTransition = BindButton("RightContainer/BtnTransition", OnBtnTransition);
                _btnTransition?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnTransition"));

                btnDisplayTemplate = BindButton("RightContainer/BtnDisplayTemplatePanel", OnBtnDisplayTemplateClick);
                textDisplayTemplate = btnDisplayTemplate.transform.Find("Text").GetComponent<Text>();
                btnDisplayTemplate?.gameObject.SetActive(ModuleUIManager.Instance.IsItemActive("StartMenuBtnBtnDisplayTemplatePanel"));
            }

            // Paste depends only on clipboard content and an open page. Cut and copy depend on the
            // current clipboard responder, computed below.
            RefreshPastInteractable();

            bool flagEnable = false;
            // Cut and copy start enabled only when a page is open and the active responder reports
            // at least one target. For example, one selected item gives a count of 1, so both are
            // enabled; no responder leaves them disabled.
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                IClipboardResponser responser = ClipboardResponControl.Instance.GetCurrentResponser();

                if (responser != null)
                {
                    var numItem = responser.GetCutCopyTargetCount();
                    flagEnable = numItem > 0;
                }
            }
            SetCopyAndCutInteractable(flagEnable);

        }

        /// <summary>
        /// Subscribes to every event that can change button state. OnDestroy removes the same
        /// handlers, so the singletons and the selection services keep no reference to a destroyed
        /// bar.
        /// </summary>
        void Awake()
        {
            // Other UI asks for the theme and transition button rectangles through this event. The
            // answer is sent back in RequestThemeAndTransitionCallback.
            EventBus.Instance.AddListener<RequestRectTransformEvent>(RequestRectTransformEvent.Request, RequestThemeAndTransitionCallback);

            // Entering or leaving 3D text editing, or changing its selection, changes what cut and
            // copy would act on, so each of these re-checks the responder.
            Text3DInputUtility.Instance.AddEnterEditListener(On3DTextBeginEdit);
            Text3DInputUtility.Instance.AddEditEndListener(On3DTextEndEdit);
            Text3DInputUtility.Instance.AddSelectChangeListener(On3DTextSelectChanged);

            // Item selection is checked for null before subscribing. Page selection is used
            // directly.
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            if (itemSelection != null)
            {
                itemSelection.onSelectedItemsChanged += OnSelectedItemsChanged;
            }

            var pageSelection = DependencyInjection.Container.Resolve<PageSelection>();
            pageSelection.OnPageSelectChanged += StartMenuBar_OnPageSelectChanged;

            FocusControl.Instance.OnFocusChanged += OnFocusChanged;
            ClipboardManager.Instance.OnContentChanged += OnContentChanged;

            FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;
            FileManager.Instance.OnPageAdded += Instance_OnPageAdded;
            FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;

        }

        /// <summary>
        /// Removes each handler added in Awake, using the same delegates, so the removal matches.
        /// </summary>
        void OnDestroy()
        {
            Text3DInputUtility.Instance.RemoveEnterEditListener(On3DTextBeginEdit);
            Text3DInputUtility.Instance.RemoveEditEndListener(On3DTextEndEdit);
            Text3DInputUtility.Instance.RemoveSelectChangeListener(On3DTextSelectChanged);
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            if (itemSelection != null)
            {
                itemSelection.onSelectedItemsChanged -= OnSelectedItemsChanged;
            }

            var pageSelection = DependencyInjection.Container.Resolve<PageSelection>();
            pageSelection.OnPageSelectChanged -= StartMenuBar_OnPageSelectChanged;

            FocusControl.Instance.OnFocusChanged -= OnFocusChanged;
            ClipboardManager.Instance.OnContentChanged -= OnContentChanged;

            ND3DPPTEventBus.EventBus.Instance.RemoveListener<RequestRectTransformEvent>(RequestRectTransformEvent.Request, RequestThemeAndTransitionCallback);

            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
            FileManager.Instance.OnPageAdded -= Instance_OnPageAdded;
            FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
        }

        /// <summary>
        /// A new page selection can change the active clipboard responder and its target count, so
        /// cut and copy are re-evaluated.
        /// </summary>
        private void StartMenuBar_OnPageSelectChanged(object sender, EventArgs e)
        {
            bool flagEnable = false;
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                IClipboardResponser responser = ClipboardResponControl.Instance.GetCurrentResponser();

                if (responser != null)
                {
                    var numItem = responser.GetCutCopyTargetCount();
                    flagEnable = numItem > 0;
                }
            }
            SetCopyAndCutInteractable(flagEnable);
        }

        /// <summary>
        /// 文件切换完成时，改变相应按钮的状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnFileSwitchCompeleted(object sender, FileSwitchEventArgs e)
        {
            // After a file switch, the play buttons need an open file that has at least one page.
            // An empty or missing file disables all three.
            if (FileManager.Instance.CurrentFile != null)
            {
                if (FileManager.Instance.CurrentFile.PageCount <= 0)
                {
                    _btnPlayBegin.interactable = false;
                    _btnPlayNowOn.interactable = false;
                    _btnMorePlay.interactable = false;
                }
                else
                {
                    _btnPlayBegin.interactable = true;
                    _btnPlayNowOn.interactable = true;
                    _btnMorePlay.interactable = true;
                }
            }
            else
            {
                _btnPlayBegin.interactable = false;
                _btnPlayNowOn.interactable = false;
                _btnMorePlay.interactable = false;
            }
            // The new file may have no current page, which disables paste even when the clipboard
            // holds content.
            RefreshPastInteractable();

            bool flagEnable = false;
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                IClipboardResponser responser = ClipboardResponControl.Instance.GetCurrentResponser();

                if (responser != null)
                {
                    var numItem = responser.GetCutCopyTargetCount();
                    flagEnable = numItem > 0;
                }
            }
            SetCopyAndCutInteractable(flagEnable);
        }

        /// <summary>
        /// 当页被删除时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnPageRemoved(object sender, PageRemoveEventArgs e)
        {
            // Only changes to the file being edited matter. When the last page is removed, the
            // count drops to 0 and playback is disabled.
            if (e.File == FileManager.Instance.CurrentFile)
            {
                if (e.File.PageCount > 0)
                {
                    _btnPlayBegin.interactable = true;
                    _btnPlayNowOn.interactable = true;
                    _btnMorePlay.interactable = true;
                }
                else
                {
                    _btnPlayBegin.interactable = false;
                    _btnPlayNowOn.interactable = false;
                    _btnMorePlay.interactable = false;
                }
            }
        }

        /// <summary>
        /// 当页被添加时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnPageAdded(object sender, PageAddEventArgs e)
        {
            // An added page means the current file has at least one page, so playback is always
            // enabled with no count check.
            if (e.File == FileManager.Instance.CurrentFile)
            {
                _btnPlayBegin.interactable = true;
                _btnPlayNowOn.interactable = true;
                _btnMorePlay.interactable = true;
            }
        }

        /// <summary>
        /// 切换页，改变相应按钮的状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnSwitchPage(object sender, PageSwitchEventArgs e)
        {
            // Switches in files other than the current one are ignored. Otherwise paste, cut and
            // copy are recomputed for the new page.
            if (e.File == FileManager.Instance.CurrentFile)
            {
                RefreshPastInteractable();

                bool flagEnable = false;
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    IClipboardResponser responser = ClipboardResponControl.Instance.GetCurrentResponser();

                    if (responser != null)
                    {
                        var numItem = responser.GetCutCopyTargetCount();
                        flagEnable = numItem > 0;
                    }
                }
                SetCopyAndCutInteractable(flagEnable);
            }
        }

        /// <summary>
        /// Clipboard content changes affect only paste, so cut and copy are left alone.
        /// </summary>
        private void OnContentChanged(object sender, EventArgs e)
        {
            RefreshPastInteractable();
        }

        /// <summary>
        /// 刷新粘贴按钮 可选状态
        /// </summary>
        private void RefreshPastInteractable()
        {
            // Skipped when the clipboard panel was not found. Paste is enabled only with an open
            // page and a non-empty clipboard.
            if (_btnPaste != null)
            {
                bool interactable = false;
                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    interactable = !ClipboardManager.Instance.IsClipboardEmpty();
                }

                // The state is written only when it changes. The MultiSelectBehaviour is then
                // refreshed so the button's look matches the new state.
                if (this._btnPaste.interactable != interactable)
                {
                    this._btnPaste.interactable = interactable;
                    var multiSelectBehavior = this._btnPaste.GetComponent<MultiSelectBehaviour>();
                    if (multiSelectBehavior != null)
                    {
                        multiSelectBehavior.RefreshSelectionState();
                    }
                }
            }
        }


        /// <summary>
        /// The three text-edit callbacks and the focus change all share one re-check, because each
        /// can change which responder is active.
        /// </summary>
        private void On3DTextEndEdit()
        {
            CheckClipboardResponserState();
        }

        private void On3DTextBeginEdit()
        {
            CheckClipboardResponserState();
        }

        private void On3DTextSelectChanged(int startIndex, int endIndex)
        {
            CheckClipboardResponserState();
        }

        private void OnFocusChanged(object sender, UIFocusChangedEventArgs e)
        {
            CheckClipboardResponserState();
        }

        /// <summary>
        /// Same rule as in OnInitialise: cut and copy are enabled only for an open page whose
        /// current responder has at least one cut/copy target.
        /// </summary>
        private void CheckClipboardResponserState()
        {
            bool flagEnable = false;
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                IClipboardResponser responser = ClipboardResponControl.Instance.GetCurrentResponser();

                if (responser != null)
                {
                    var numItem = responser.GetCutCopyTargetCount();
                    flagEnable = numItem > 0;
                }
            }
            SetCopyAndCutInteractable(flagEnable);
        }

        /// <summary>
        /// Item selection changes use a different rule from the responder check. Whichever handler
        /// runs last decides the cut and copy state.
        /// </summary>
        private void OnSelectedItemsChanged(List<PriviZo.DataProvider.BaseData.BaseInstance> obj)
        {
            CheckSelectedItem();
        }

        /// <summary>
        /// Enabled when the selection list is non-null and holds at least one item. An empty or
        /// null list disables cut and copy.
        /// </summary>
        private void CheckSelectedItem()
        {
            var itemSelection = DependencyInjection.Container.Resolve<ItemSelection>();
            var items = itemSelection.GetSelectedItems();
            var flagEnable = items != null && items.Count > 0;
            SetCopyAndCutInteractable(flagEnable);
        }

        /// <summary>
        /// Cut and copy always share one state. Each button is touched only when it exists and its
        /// state actually changes, and then its selection visuals are refreshed.
        /// </summary>
        private void SetCopyAndCutInteractable(bool interactable)
        {
            if (_btnCut != null)
            {
                if (_btnCut.interactable != interactable)
                {
                    _btnCut.interactable = interactable;
                    _btnCut?.GetComponent<MultiSelectBehaviour>().RefreshSelectionState();
                }
            }
            if (_btnCopy != null)
            {
                if (_btnCopy.interactable != interactable)
                {
                    _btnCopy.interactable = interactable;
                    _btnCopy?.GetComponent<MultiSelectBehaviour>().RefreshSelectionState();
                }
            }
        }

        /// <summary>
        /// Loads a GameObject from the given bundle path and places it under parent. Passing false
        /// keeps its local layout instead of its world position. It then adds a fresh T component.
        /// Returns null if loading fails, and callers guard for that.
        /// </summary>
        private T BindMenuBar<T>(Transform parent, string path) where T : MenuBarBase
        {
            T component = null;
            GameObject obj = LoadABGameObject(path);
            if (obj != null)
            {
                obj.transform.SetParent(parent, false);
                component = obj.AddComponent<T>();
            }

            return component;
        }

        /// <summary>
        /// Inserts a blank page right after the current one. For example, current index 2 inserts
        /// at index 3. The undo entry and the statistics event are recorded only when a page was
        /// really created.
        /// </summary>
        private void OnBtnCreateClick()
        {
            if (GalroRo.FileManager.Instance.CurrentFile != null)
            {
                var pageAdd = GalroRo.FileManager.Instance.CreateBlankPage(GalroRo.FileManager.Instance.CurrentFile, GalroRo.FileManager.Instance.CurrentFile.CurrentPageIndex + 1);
                if (pageAdd != null)
                {
                    EltaTix.UndoRedoOperations.UndoRedoPageAdd operation = new EltaTix.UndoRedoOperations.UndoRedoPageAdd(GalroRo.FileManager.Instance.CurrentFile, pageAdd);
                    PriviZo.UndoRedo.UndoRedoManager.Instance.AddOperation(operation);
                    //统计功能
                    PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_NewCreate]);
                }
            }
        }

        /// <summary>
        /// Opening uses a file dialog on Windows and the system picker on Android, filtered to the
        /// presentation document MIME type. Other platforms only log a warning.
        /// </summary>
        private void OnBtnOpenClick()
        {
            if (PlatformUtility.IsWindows)
            {
                var path = FilePickerUtility.OpenFilePicker(FileExtendHelper.Instance.GetPPTFileFilter(), "", "选择文件");
                // The picked path is passed straight to OpenFile.Open.
                OpenFile.Open(path);
            }
            else if (PlatformUtility.IsAndroid)
            {
                // The Android picker answers through a callback. An empty path, such as a
                // cancelled pick, opens nothing.
                AndroidSender.OpenBrowserMulit(new[] { "application/vnd.openxmlformats-officedocument.presentationml.presentation" }, (filePath) =>
                {
                    if (!string.IsNullOrEmpty(filePath))
                        OpenFile.Open(filePath);
                });
            }
            else
            {
                LogHelper.Log("No support open ppt file picker in this platform.", LogHelper.LogType.WARNING);
            }

            //统计打开3DPPT文件
            PriviZo.Statistic.StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareTitle_OpenPPT]);
        }

        /// <summary>
        /// Jumps to page 0 before entering playback, so the show starts from the first page.
        /// Nothing happens without a file that has pages.
        /// </summary>
        private void OnBtnPlayBegin()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.PageCount > 0)
            {
                FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, 0);
                PPTStateManager.Instance.Transite(FSMStateEnum.PPTState_3DPlayBackState);
            }
        }

        /// <summary>
        /// Starts playback from the current page without changing it, as long as one exists.
        /// </summary>
        private void OnBtnPlayNowOn()
        {
            if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
            {
                PPTStateManager.Instance.Transite(FSMStateEnum.PPTState_3DPlayBackState);
            }
        }

        /// <summary>
        /// Opens the more-play dialog just below this button and gives it both play buttons as
        /// choices. SetPlayText reports the choice.
        /// </summary>
        private void OnBtnMorePlay()
        {
            var screenCorners = new Vector3[4];
            (_btnMorePlay.transform as RectTransform).GetWorldCorners(screenCorners);
            // Corner 0 from GetWorldCorners is the bottom-left corner, converted to screen pixels,
            // where y counts up from the bottom.
            Vector2 anchoredPos = RectTransformUtility.WorldToScreenPoint(CameraManager.UICamera, screenCorners[0]);
            // Subtracting Screen.height turns y into a negative offset from the top edge, and 4
            // more pixels move it down. For example, y 700 on a 1080-high screen becomes -384.
            anchoredPos.y -= Screen.height + 4;     //修改锚点位置

            var more = UIManager.Instance.Open<DlgMorePlay>();
            more.SetAnchorPosition(anchoredPos);
            // The dialog's list is cleared before adding, so a reused dialog ends with exactly the
            // two play buttons.
            if (more.BtnList.Count != 0)
            {
                more.BtnList.Clear();
            }

            more.BtnList.Add(_btnPlayBegin.gameObject);
            more.BtnList.Add(_btnPlayNowOn.gameObject);

            more.AddListener(SetPlayText);
        }

        /// <summary>
        /// Shows only the play button that matches the chosen object and copies the given text to
        /// the label. If obj matches neither button, both stay hidden.
        /// </summary>
        private void SetPlayText(string text, GameObject obj)
        {
            _btnPlayNowOn.gameObject.SetActive(false);
            _btnPlayBegin.gameObject.SetActive(false);

            if (obj == _btnPlayBegin.gameObject)
            {
                _btnPlayBegin.gameObject.SetActive(true);
            }
            else if (obj == _btnPlayNowOn.gameObject)
            {
                _btnPlayNowOn.gameObject.SetActive(true);
            }
            _textPlay.text = text;
        }

        /// <summary>
        /// Refreshes localized texts. The play label follows whichever play button is active, with
        /// the "(W)" or "(D)" part removed. If neither button is active, the label is left as it
        /// is.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            _textOpen.text = MultiLanguageDef.MenuBar_Open;


            if (this._btnPlayBegin.gameObject.activeSelf)
            {
                this._textPlay.text = MultiLanguageDef.MenuBar_Text_BeginPlay.Replace("(W)", "");
            }
            else if (this._btnPlayNowOn.gameObject.activeSelf)
            {
                this._textPlay.text = MultiLanguageDef.MenuBar_Text_NowOnPlay.Replace("(D)", "");
            }


            // Hover tips are attached to the paste, cut, copy, transition and scene buttons, so
            // these must exist when languages are applied.
            MouseHoverTip.AddMouseHoverTip(this._btnPaste.gameObject, MultiLanguageDef.TIP_BtnPaste, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnCut.gameObject, MultiLanguageDef.TIP_BtnCut, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnCopy.gameObject, MultiLanguageDef.TIP_BtnCopy, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnOpen.gameObject, MultiLanguageDef.TIP_BtnOpen, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnPlayBegin.gameObject, MultiLanguageDef.TIP_BtnBeginPlay, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnPlayNowOn.gameObject, MultiLanguageDef.TIP_BtnNowOnPlay, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnMorePlay.gameObject, MultiLanguageDef.TIP_BtnMorePlay, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._btnTransition.gameObject, MultiLanguageDef.TIP_BtnTransition, TextAnchor.MiddleLeft);
            MouseHoverTip.AddMouseHoverTip(this._changeScene.gameObject, MultiLanguageDef.TIP_EditBackgroundPanel, TextAnchor.MiddleLeft);
        }


        /// <summary>
        /// Opens the scene preview dialog on its background view. The ?. skips that step if the
        /// dialog does not open, but the statistics event is still sent.
        /// </summary>
        private void OnBtnChangeScene()
        {
            var scenePreview = UIManager.Instance.Open<DlgScenePreview>();
            scenePreview?.SetEnterType(ScenePreviewDataManager.PreviewDataSortType.Background);

            //添加统计事件
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_ThemeScenceSet]);
        }

        private void OnBtnTransition()
        {
            UIManager.Instance.Open<DlgTransition>();
            //添加统计事件
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_ThransitionSet]);
        }

        /// <summary>
        /// Pastes through the current responder when there is one, otherwise through the clipboard
        /// manager. It then reads the clipboard to report what was pasted.
        /// </summary>
        private void OnBtnPasteClick()
        {
            var responser = ClipboardResponControl.Instance.GetCurrentResponser();
            if (responser != null)
            {
                responser.Paste();
            }
            else
                ClipboardManager.Instance.InvokePaste();

            List<object> resultList = ClipboardManager.Instance.GetClipboardContent();

            // Only BaseData items feed the report. Each one overwrites "ResourceId", so with
            // several items the last one's Id is sent. With none, an empty map is sent.
            Dictionary<string, string> dict = new Dictionary<string, string>();

            if (resultList.Count > 0)
            {
                foreach (var item in resultList)
                {
                    if (item is PriviZo.DataProvider.BaseData.BaseData)
                    {
                        dict["ResourceId"] = (item as PriviZo.DataProvider.BaseData.BaseData).Id;
                    }
                }
            }

            StatisticManager.Instance.StatisticEventMap(StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_PasteClick], dict);

        }

        /// <summary>
        /// The statistics event is sent before the responder check, so it is counted even when
        /// there is no responder to copy.
        /// </summary>
        private void OnBtnCopyClick()
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_CopyClick]);
            var responser = ClipboardResponControl.Instance.GetCurrentResponser();
            if (responser != null)
            {
                responser.Copy();
            }
        }

        /// <summary>
        /// Works like copy: the event is counted first, and the cut runs only when a responder is
        /// active.
        /// </summary>
        private void OnBtnCutClick()
        {
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_CutClick]);
            var responser = ClipboardResponControl.Instance.GetCurrentResponser();
            if (responser != null)
            {
                responser.Cut();
            }
        }

        /// <summary>
        /// 点击格式按钮
        /// </summary>
        private void OnBtnFormatClick()
        {
            //添加统计事件
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.MenuPanel_StartMenu_FormatClick]);
        }

        /// <summary>
        /// 点击模板按钮
        /// </summary>
        private void OnBtnDisplayTemplateClick()
        {
            // Opens the template dialog, then records the click.
            UIManager.Instance.Open<DlgDisplayTemplate>();
            //添加统计事件
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.StartMenu_DisplayTemplateClick]);
        }

        /// <summary>
        /// Answers a rectangle request with the inner "BtnChange" and "Image" transforms of the
        /// scene and transition buttons. Each answer is tagged with this class's runtime type and
        /// sent only if its button exists. The cast yields null if the child is not a
        /// RectTransform.
        /// </summary>
        private void RequestThemeAndTransitionCallback(RequestRectTransformEvent e)
        {
            Type type = this.GetType();

            if (_changeScene != null)
                EventBus.Instance.DispatchEvent(new RequestRectTransformEvent(RequestRectTransformEvent.Answer, _changeScene.transform.Find("BtnChange") as RectTransform, RequestRectTransformEvent.RectTransformType.Theme, type));

            if (_btnTransition != null)
                EventBus.Instance.DispatchEvent(new RequestRectTransformEvent(RequestRectTransformEvent.Answer, _btnTransition.transform.Find("Image") as RectTransform, RequestRectTransformEvent.RectTransformType.TransitionEffect, type));
        }

    }

}
