/*
 * Loads values from the shared PublicSettingModel into a tabbed settings dialog, tracks unsaved
 * edits per page, and writes the values back when Save or Apply is pressed. The pages are common,
 * auto-backup, download, language, resource, frame rate, recorder and intelligent service. OnEnter
 * finds every control by name and attaches the handlers before OnShowPanel loads the model, so the
 * load itself fires those handlers and the modify flags are reset afterwards. Each page's change
 * handler sets its own flag and enables Apply, and each tab toggle re-evaluates Apply from its
 * page's flag when the tab is selected. The download page scans and clears a cache folder on
 * background threads that hand their results back through Loom, and OnExit aborts those threads
 * and stops the pending tip tasks.
 */
using LordeMex;
using GalroRo;
using SylaTec;
using PriviZo.Statistic;
using PriviZo.TransitionEffect;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace EltaTix
{
    /// <summary>
    /// Modal settings dialog. IModal is met by RegisterModal and UnregisterModal, which OnEnter and
    /// OnExit call so that ModalProxy knows about the dialog while it is open.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgpublicsetup.ab")]
    public class DlgPublicSetup : DlgModelBase, IModal
    {
        //按钮
        private Button _btnOk;
        private Button _btnCancel;
        private Button _btnApply;
        private Button _btnClose;

        // 公共设置：
        // title 有些地方还是保留
        private Text _txtTitle;
        private Text _txtBtnOk;
        private Text _txtBtnCancel;
        private Text _txtBtnApply;

        private Toggle _commonSetup; // "通用设置":""
        private Toggle _togglerTextSTEnableBySelect; // "文本框选中弹出工具栏": "";
        private Toggle _togglerDefaultOption; // "通过右键菜单打开文件":"";
        private Toggle _togglerTextSTEnableByRightMenu; // "文本框右键弹出工具栏":"";
        private Toggle _toggleBasicOperationShortcut; // 开启"基础操作快捷键":""

        //通用设置
        private bool _isModifyCommon = false;
        private Text _txtCommonSetup;
        private Text _txtCommonSetupCheck;
        private Text _txtTextTitle;
        private Text _txtTextSelectEnable;
        private Text _txtTextRightEnable;

        //私有数据
        private Transform _waitingCircle = null;
        /// <summary>
        /// Handle of the Circle coroutine that OnBtnClearCacheClick starts. ShowClearCacheTip stops
        /// it and sets it back to null, so a non-null value means the spinner is still turning.
        /// </summary>
        private Coroutine _loadingCoroutine = null;

        // 自动备份：
        private Toggle _autoBackupSetup; // 自动备份设置: "AutoBackupSetup"
        private Toggle _togglerAutoback; // 开启自动备份的开关: "BackupOption"
        private InputField _inputAutobackTime; // 备份时间间隔输入框 "InputFieldBackTime"
        private Transform _transTip; // 输入数值非法时候的Tips

        /// <summary>
        /// Task that runs ShowTips for the out-of-range tip. CheckIsValidInput stops any previous
        /// task before it starts a new one, so only one three-second timer hides the tip at a time.
        /// </summary>
        private Task _taskTip;
        /// <summary>
        /// Delayed one-second validation that starts after a single-digit entry. It is stopped on
        /// every later edit and at end of edit, so an old check can't overwrite newer text.
        /// </summary>
        private Task _startCheckShowTips;
        /// <summary>
        /// Each _isModify flag marks unsaved edits on one page. Change handlers set it, OnShowPanel
        /// and ApplySetting clear it, and the page's tab toggle reads it to decide the Apply state.
        /// </summary>
        private bool _isModifyAutobackup = false;

        /// <summary>
        /// Interval in minutes as last loaded from the model by OnShowPanel. The default of 3
        /// equals the lower bound that CheckIsValidInput accepts.
        /// </summary>
        private int _saveInterCacheVal = 3;

        // Layout Data
        private Text _txtAutobackTimeTitle;
        /// <summary>
        /// Two title backgrounds; SetAutobackSystemActive shows exactly one of them, depending on
        /// whether auto-backup is switched on.
        /// </summary>
        private GameObject _imgAutobackTimeTitleNor;
        private GameObject _imgAutobackTimeTitleNorDis;

        private Text _txtAutobackFileCount;
        private Text _txtAutoback_1;
        private Text _txtAutoback_2;
        /// <summary>
        /// Hidden while auto-backup is disabled, and shown in light blue while it is enabled.
        /// </summary>
        private Text _txtAutobackInternalTime;

        private Text _txtAutobackup;
        private Text _txtAutobackupCheck;
        private Text _txtAutobackupEnableTitle;
        private Text _txtAutobackupEnable;
        private Text _txtAutobackupTimeTitle;
        private Text _txtAutobackupTip;

        //下载设置
        private Toggle _downloadSetup;
        private InputField _downloadDir;
        private Text _txtDownloadDirWarning;
        /// <summary>
        /// Task running ShowDownloadWarning. It is restarted for each rejected folder and stopped
        /// in OnExit.
        /// </summary>
        private Task _taskShowDownloadDirWarning;
        private Button _btnOpenDir;
        private Button _btnChangeDir;
        private Text _txtFileCache;
        /// <summary>
        /// Result text of a cache clear. RefreshClearCacheTipPos places it over the size label, so
        /// the two share one spot.
        /// </summary>
        private Text _clearCacheTip;
        private Button _btnClearCache;

        /// <summary>
        /// Worker that queues the cache-size scan. StartLoadCacheThread aborts and replaces it, and
        /// OnExit aborts it.
        /// </summary>
        private Thread _threadLoadFileCache;
        /// <summary>
        /// Worker that runs ClearCache. OnBtnClearCacheClick starts it only while no load thread is
        /// alive.
        /// </summary>
        private Thread _threadClearCache;
        /// <summary>
        /// Task for the two-second failure tip, created inside the main-thread callback of
        /// ClearCache.
        /// </summary>
        private Task _taskClearCacheFail;

        private bool _isModifyDownload;

        private Text _txtDownload;
        private Text _txtDownloadCheck;
        private Text _txtDownloadTitle;
        private Text _txtDownloadDirTip;
        private Text _txtBtnOpenDir;
        private Text _txtBtnChangeDir;
        private Text _txtCahceTitle;
        private Text _txtBtnClearCache;

        //语言设置
        private Toggle _languageSetup;
        private Dropdown _dropdownLanguage;

        private bool _isModifyLanguage;

        private Text _txtLanguage;
        private Text _txtLanguageCheck;
        private Text _txtLanguageTitle;
        private Text _txtLanguageChoose;

        //资源区域
        private Toggle _resourceSetup;
        private Dropdown _dropdownResource;

        private bool _isModifyResource;

        private Text _txtResource;
        private Text _txtResourceCheck;
        private Text _txtResourceTitle;
        private Text _txtResourceChoose;

        //流畅度设置
        private Toggle _frameRateToggle;
        /// <summary>
        /// Frame-rate page component added in OnEnter. It stays null when the FrameRatePanel path
        /// is absent.
        /// </summary>
        private UIDlgFrameRateSetting _dlgFrameRateSetup;

        private bool _isModifyFrameRate;

        //录制设置
        private Toggle _recorderSetup;
        private Dropdown _dropdownRecorder;

        private bool _isModifyRecord;

        private Text _txtRecorder;
        private Text _txtRecorderCheck;
        private Text _txtRecorderTitle;
        private Text _txtRecorderNormal;
        private Text _txtRecorderHD;
        private Text _txtRecorderFHD;

        //智能服务
        private Toggle _intelligentSetup;
        private Toggle _toggleIntelligentSwitch;

        private bool _isModifyIntelligent;

        private Text _txtIntelligentSetup;
        private Text _txtIntelligentSetupChect;
        private Text _txtIntelligentServiceTitle;
        private Text _txtIntelligentSwitch;

        private const float width_Title = 16f;

        /// <summary>
        /// Runs once when the dialog opens. It adds layout components, looks up every control by
        /// name, wires each tab toggle to a DeactiveSelf on its Normal visual and to its Apply
        /// refresh, hides several tabs, then loads the values and registers the dialog as modal.
        /// Every lookup name must match the prefab hierarchy: a name that isn't found leaves its
        /// field null, and the AddListener call that follows then throws.
        /// </summary>
        protected override void OnEnter()
        {
            // Null-conditional Find still leaves panel null when "Panel" is absent, and
            // AddComponent would then fail.
            Transform panel = transform.Find("Panel")?.GetComponent<Transform>();
            // These components are added before base.OnEnter runs, so they already exist during
            // the base class's entry step.
            panel.AddComponent<UIMiddleCenterAdapter>();
            panel.AddComponent<FormBounce>();


            base.OnEnter();

            Transform trans = base.transform;
            // A second FormBounce goes on the dialog root itself, separate from the one on Panel.
            trans.AddComponent<FormBounce>();

            _btnOk = trans.FindDeepChildComponent<Button>("BtnOk");
            _btnCancel = trans.FindDeepChildComponent<Button>("BtnCancel");
            _btnApply = trans.FindDeepChildComponent<Button>("BtnApply");
            _btnClose = trans.FindDeepChildComponent<Button>("BtnClose");
            _txtTitle = trans.FindDeepChildComponent<Text>("TxtTitle");

            _txtBtnOk = trans.FindDeepChildComponent<Text>("BtnOk/Text");
            _txtBtnCancel = trans.FindDeepChildComponent<Text>("BtnCancel/Text");
            _txtBtnApply = trans.FindDeepChildComponent<Text>("BtnApply/Text");

            // Save, Cancel, Apply and Close all end in UIManager.Instance.Close. Only Save and
            // Apply write the model first, and only when validation passes.
            _btnOk.onClick.AddListener(OnBtnSaveClick);
            _btnCancel.onClick.AddListener(OnBtnCancelClick);
            _btnApply.onClick.AddListener(OnBtnApplyClick);
            _btnClose.onClick.AddListener(OnBtnCloseClick);

            //通用设置
            _commonSetup = trans.FindDeepChildComponent<Toggle>("CommonSetup");

            Transform normal = trans.FindDeepChild("CommonSetup/Normal");
            // Each tab's "Normal" visual hides itself while the tab is selected, letting the
            // Checkmark visual show instead.
            DeactiveSelf CommonSetupHandler = normal.AddComponent<DeactiveSelf>();


            // This listener is added before OnToggleCommonSetupValueChanged, so the Normal visual
            // is hidden before the Apply state is refreshed. The same order holds for every tab
            // below.
            _commonSetup.onValueChanged.AddListener(CommonSetupHandler.SetDeactive);

            _togglerTextSTEnableBySelect = trans.FindDeepChildComponent<Toggle>("STEnableBySelect");
            _togglerTextSTEnableByRightMenu = trans.FindDeepChildComponent<Toggle>("STEnableByRightMenu");
            _toggleBasicOperationShortcut = trans.FindDeepChildComponent<Toggle>("BasicOperationSettingBlock/BasicOperationOption");

            _txtCommonSetup = trans.FindDeepChildComponent<Text>("CommonSetup/Normal/Label");
            _txtCommonSetupCheck = trans.FindDeepChildComponent<Text>("CommonSetup/Checkmark/Label");
            _txtTextTitle = trans.FindDeepChildComponent<Text>("TextSettingBlock/BgTitle/Title");
            _txtTextSelectEnable = trans.FindDeepChildComponent<Text>("STEnableBySelect/Label");
            _txtTextRightEnable = trans.FindDeepChildComponent<Text>("STEnableByRightMenu/Label");

            _commonSetup.onValueChanged.AddListener(OnToggleCommonSetupValueChanged);

            _togglerTextSTEnableBySelect.onValueChanged.AddListener(OnToggleTextSTEnableBySelectValueChanged);
            _togglerTextSTEnableByRightMenu.onValueChanged.AddListener(OnToggleTextSTEnableByRightMenuValueChanged);
            _toggleBasicOperationShortcut.onValueChanged.AddListener(OnToggleBasicOperationShortcutValueChanged);

            // Spinner for the clear-cache flow. Circle rotates it, and ShowClearCacheTip and
            // OnClearCacheSuccess hide it.
            _waitingCircle = trans.FindDeepChildComponent<Transform>("WaitingCircle");

            //自动备份
            _autoBackupSetup = trans.FindDeepChildComponent<Toggle>("AutoBackupSetup");

            normal = trans.FindDeepChild("AutoBackupSetup/Normal");
            DeactiveSelf AutoBackupHandler = normal.AddComponent<DeactiveSelf>();
            _autoBackupSetup.onValueChanged.AddListener(AutoBackupHandler.SetDeactive);

            _togglerAutoback = trans.FindDeepChildComponent<Toggle>("BackupOption");
            _inputAutobackTime = trans.FindDeepChildComponent<InputField>("InputFieldBackTime");

            // The title and its two backgrounds are recoloured or swapped by
            // SetAutobackSystemActive whenever auto-backup is switched on or off.
            _txtAutobackTimeTitle = trans.FindDeepChildComponent<Text>("Panel/SetupPanel/AutoBackupSetupPanel/BackupIntervalBlock/BgTitle/Title");
            _imgAutobackTimeTitleNor = trans.FindDeepChild("Panel/SetupPanel/AutoBackupSetupPanel/BackupIntervalBlock/BgTitle/Normal").gameObject;
            _imgAutobackTimeTitleNorDis = trans.FindDeepChild("Panel/SetupPanel/AutoBackupSetupPanel/BackupIntervalBlock/BgTitle/Disable").gameObject;

            _txtAutoback_1 = trans.FindDeepChildComponent<Text>("LabelAutoback_1");
            _txtAutoback_2 = trans.FindDeepChildComponent<Text>("LabelAutoback_2");

            _txtAutobackInternalTime = trans.FindDeepChildComponent<Text>("LabelAutobackTimeText");

            // _transTip and _txtAutobackupTip are both found by the name "Tips". The Transform is
            // shown and hidden by ShowTips, and the Text gets its caption in SetLanguage.
            _transTip = trans.FindDeepChild("Tips");

            _txtAutobackFileCount = trans.FindDeepChildComponent<Text>("AutoBackFileCountTips");

            _txtAutobackup = trans.FindDeepChildComponent<Text>("AutoBackupSetup/Normal/Label");
            _txtAutobackupCheck = trans.FindDeepChildComponent<Text>("AutoBackupSetup/Checkmark/Label");
            _txtAutobackupEnableTitle = trans.FindDeepChildComponent<Text>("BackupEnableBlock/BgTitle/Title");
            _txtAutobackupTimeTitle = trans.FindDeepChildComponent<Text>("BackupIntervalBlock/BgTitle/Title");
            _txtAutobackupTip = trans.FindDeepChildComponent<Text>("Tips");
            _txtAutobackupEnable = trans.FindDeepChildComponent<Text>("BackupOption/Label");


            _autoBackupSetup.onValueChanged.AddListener(OnToggleAutoBackupValueChanged);

            _togglerAutoback.onValueChanged.AddListener(OnToggeleActiveAutobackSystem);

            // onValueChanged fires on every keystroke and also when code assigns different text.
            // CorrectInputTime and CheckIsValidInput both rewrite the field, so they re-enter this
            // handler.
            _inputAutobackTime.onValueChanged.AddListener(OnBacktimeIntervalValueChanged);
            // onEndEdit fires when editing finishes, for example when focus leaves the field. That
            // is where the final value is normalised.
            _inputAutobackTime.onEndEdit.AddListener(OnBacktimeIntervalEditEnd);
            // Pointer down turns the text white while the user edits; OnBacktimeIntervalEditEnd
            // brings back the light blue.
            PointerEnterEventListener.Get(_inputAutobackTime.gameObject).AddListener(OnPointerEnterAutobackInput);
            PointerExitEventListener.Get(_inputAutobackTime.gameObject).AddListener(OnPointerExitAutobackInput);
            PointerDownEventListener.Get(_inputAutobackTime.gameObject).AddListener(OnPointerDownAutobackInput);

            //下载设置
            _downloadSetup = trans.FindDeepChildComponent<Toggle>("DownloadSetup");

            normal = trans.FindDeepChild("DownloadSetup/Normal");
            DeactiveSelf DownloadHandler = normal.AddComponent<DeactiveSelf>();
            // Block that holds the directory controls; it is deactivated a few lines below.
            Transform dirSettingView = trans.FindDeepChildComponent<Transform>("FileDownloadBlock");
            _downloadSetup.onValueChanged.AddListener(DownloadHandler.SetDeactive);

            _downloadDir = trans.FindDeepChildComponent<InputField>("DownloadDir");
            _txtDownloadDirWarning = trans.FindDeepChildComponent<Text>("TxtDownloadDirWarning");
            _btnOpenDir = trans.FindDeepChildComponent<Button>("BtnOpenDir");
            _btnChangeDir = trans.FindDeepChildComponent<Button>("BtnChangeDir");
            _txtFileCache = trans.FindDeepChildComponent<Text>("FileCacheText");
            _clearCacheTip = trans.FindDeepChildComponent<Text>("ClearCacheTip");
            _btnClearCache = trans.FindDeepChildComponent<Button>("BtnClearCache");

            _txtDownload = trans.FindDeepChildComponent<Text>("DownloadSetup/Normal/Label");
            _txtDownloadCheck = trans.FindDeepChildComponent<Text>("DownloadSetup/Checkmark/Label");
            _txtDownloadTitle = trans.FindDeepChildComponent<Text>("FileDownloadBlock/BgTitle/Title");
            _txtDownloadDirTip = trans.FindDeepChildComponent<Text>("DownloadDirTip");

            _txtBtnOpenDir = trans.FindDeepChildComponent<Text>("BtnOpenDir/Text");
            _txtBtnChangeDir = trans.FindDeepChildComponent<Text>("BtnChangeDir/Text");

            _txtCahceTitle = trans.FindDeepChildComponent<Text>("FileCacheBlock/BgTitle/Title");
            _txtBtnClearCache = trans.FindDeepChildComponent<Text>("BtnClearCache/Text");

            _downloadSetup.onValueChanged.AddListener(OnDownloadSetupValueChanged);
            _btnOpenDir.onClick.AddListener(OnBtnOpenDirClick);
            _btnChangeDir.onClick.AddListener(OnBtnChangeDirClick);
            _btnClearCache.onClick.AddListener(OnBtnClearCacheClick);
            // Both typing and RefreshDownloadDirText change this text, so loading a directory in
            // OnShowPanel also marks the page modified until that method clears the flag.
            _downloadDir.onValueChanged.AddListener(OnDownloadDirValueChangedClick);
            var dirObj = dirSettingView.gameObject;

            // The download-directory block is hidden at start-up.
            dirObj.SetActive(false);

            //设置语言
            _languageSetup = trans.FindDeepChildComponent<Toggle>("LanguageSetup");

            normal = trans.FindDeepChild("LanguageSetup/Normal");
            DeactiveSelf LanguageHandler = normal.AddComponent<DeactiveSelf>();
            _languageSetup.onValueChanged.AddListener(LanguageHandler.SetDeactive);

            _dropdownLanguage = trans.FindDeepChildComponent<Dropdown>("LanguageDropDown");

            _txtLanguage = trans.FindDeepChildComponent<Text>("LanguageSetup/Normal/Label");
            _txtLanguageCheck = trans.FindDeepChildComponent<Text>("LanguageSetup/Checkmark/Label");
            _txtLanguageTitle = trans.FindDeepChildComponent<Text>("LanguageBlock/BgTitle/Title");
            _txtLanguageChoose = trans.FindDeepChildComponent<Text>("ChooseLanguageText");

            _languageSetup.onValueChanged.AddListener(OnToggleLanguageSetupValueChanged);
            _dropdownLanguage.onValueChanged.AddListener(OnDropdownLanguageValueChanged);
            // The options must be filled before OnShowPanel sets _dropdownLanguage.value, because
            // that value is an index into these options.
            InitLanguageDropDownOptions();

            //设置资源
            _resourceSetup = trans.FindDeepChildComponent<Toggle>("ResourceSetup");

            normal = trans.FindDeepChild("ResourceSetup/Normal");
            DeactiveSelf ResourceHandler = normal.AddComponent<DeactiveSelf>();
            _resourceSetup.onValueChanged.AddListener(ResourceHandler.SetDeactive);

            _dropdownResource = trans.FindDeepChildComponent<Dropdown>("ResourceDropDown");

            _txtResource = trans.FindDeepChildComponent<Text>("ResourceSetup/Normal/Label");
            _txtResourceCheck = trans.FindDeepChildComponent<Text>("ResourceSetup/Checkmark/Label");
            _txtResourceTitle = trans.FindDeepChildComponent<Text>("ResourceBlock/BgTitle/Title");
            _txtResourceChoose = trans.FindDeepChildComponent<Text>("ChooseAreaText");

            _resourceSetup.onValueChanged.AddListener(OnToggleResourceSetupValueChanged);
            _dropdownResource.onValueChanged.AddListener(OnDropdownResourceValueChanged);
            // Filled before OnShowPanel sets the value, for the same reason as the language list.
            InitResourceDropDownOptions();

            //流畅度设置
            _frameRateToggle = trans.FindDeepChildComponent<Toggle>("FrameRateSetup");

            normal = trans.FindDeepChild("FrameRateSetup/Normal");
            DeactiveSelf FrameRateHandler = normal.AddComponent<DeactiveSelf>();
            _frameRateToggle.onValueChanged.AddListener(FrameRateHandler.SetDeactive);

            // Each time the tab is selected, this handler also calls RefreshToggle on the
            // frame-rate component.
            _frameRateToggle.onValueChanged.AddListener(OnToggleFrameRateValueChanged);

            // Transform.Find takes an exact path relative to the root here, unlike the deep name
            // searches used for the other controls.
            Transform dlgFrameRatePanel = base.transform.Find("Panel/SetupPanel/FrameRatePanel");
            // The frame-rate component is attached only if its panel exists; OnShowPanel
            // dereferences it without a check.
            _dlgFrameRateSetup = dlgFrameRatePanel?.AddComponent<UIDlgFrameRateSetting>();
            if (null != _dlgFrameRateSetup)
            {
                // The component reports edits through this event, and OnFrameRateValueChanged
                // marks the page modified.
                _dlgFrameRateSetup.OnFrameRateValueChangedEvent += OnFrameRateValueChanged;
            }

            // 录制设置
            _recorderSetup = trans.FindDeepChildComponent<Toggle>("RecorderSetup");

            normal = trans.FindDeepChild("RecorderSetup/Normal");
            DeactiveSelf RecorderSetupHandler = normal.AddComponent<DeactiveSelf>();
            _recorderSetup.onValueChanged.AddListener(RecorderSetupHandler.SetDeactive);

            _dropdownRecorder = trans.FindDeepChildComponent<Dropdown>("RecorderBlock/RecorderDropDown");

            // The recorder tab's labels are searched under the tab itself rather than under the
            // whole dialog.
            _txtRecorder = _recorderSetup.transform.FindDeepChildComponent<Text>("Normal/Label");
            _txtRecorderCheck = _recorderSetup.transform.FindDeepChildComponent<Text>("Checkmark/Label");
            _txtRecorderTitle = trans.FindDeepChildComponent<Text>("RecorderBlock/BgTitle/Title");
            _txtRecorderNormal = trans.FindDeepChildComponent<Text>("RecorderBlock/NormalOption/Label");
            _txtRecorderHD = trans.FindDeepChildComponent<Text>("RecorderBlock/HDOption/Label");
            _txtRecorderFHD = trans.FindDeepChildComponent<Text>("RecorderBlock/FHDOption/Label");


            // Refreshes Apply when the recorder tab is shown, the same way the other tabs do.
            _recorderSetup.onValueChanged.AddListener((bool value) =>
            {
                if (value)
                {
                    RefreshApplyButton(_isModifyRecord);
                }
            });

            // The recorder tab is hidden when recording is unavailable, and it is also hidden
            // unconditionally further down.
            if (!Recorder.UseRecord)
            {
                _recorderSetup.gameObject.SetActive(false);
            }

            // Options and the change listener are set only when Recorder.UseRecord is true.
            // Otherwise the dropdown keeps the prefab's options, and nothing marks the recorder
            // page modified.
            InitRecorderDropDownOptions();

            // Kept hidden regardless of Recorder.UseRecord; the dropdown is still populated, so
            // its value continues to be saved by Apply.
            _recorderSetup.gameObject.SetActive(false); // 鉴于视频大文件压缩策略还未落地，此处暂时先屏蔽录制设置

            //智能服务
            _intelligentSetup = trans.FindDeepChildComponent<Toggle>("IntelligentSetup");

            normal = trans.FindDeepChild("IntelligentSetup/Normal");
            DeactiveSelf IntelligentHandler = normal.AddComponent<DeactiveSelf>();
            _intelligentSetup.onValueChanged.AddListener(IntelligentHandler.SetDeactive);

            _toggleIntelligentSwitch = trans.FindDeepChildComponent<Toggle>("IntelligentSwitchOption");

            _txtIntelligentSetup = trans.FindDeepChildComponent<Text>("IntelligentSetup/Normal/Label");
            _txtIntelligentSetupChect = trans.FindDeepChildComponent<Text>("IntelligentSetup/Normal/Checkmark/Label");
            _txtIntelligentServiceTitle = trans.FindDeepChildComponent<Text>("IntelligentServiceBlock/BgTitle/Title");
            _txtIntelligentSwitch = trans.FindDeepChildComponent<Text>("IntelligentSwitchOption/Label");

            _intelligentSetup.onValueChanged.AddListener(OnToggleIntelligentValueChanged);
            _toggleIntelligentSwitch.onValueChanged.AddListener(OnToggleIntelligentSwitchValueChanged);

            // These tabs are built and wired but hidden; their controls are still loaded and saved
            // through the model.
            _autoBackupSetup.gameObject.SetActive(false);
            _resourceSetup.gameObject.SetActive(false);
            _intelligentSetup.gameObject.SetActive(false);
            _languageSetup.gameObject.SetActive(false);
            // Loads values into the controls after every listener is attached, so the load itself
            // fires the change handlers; the modify flags are reset afterwards within OnShowPanel.
            OnShowPanel();
            // Registered last, after the values are loaded; UnregisterModal in OnExit undoes it.
            RegisterModal();
        }

        /// <summary>
        /// Background threads are aborted and pending tip tasks stopped so none of them touch UI
        /// objects after the dialog closes.
        /// </summary>
        protected override void OnExit()
        {
            // base.OnExit runs first; the cleanup below then stops this dialog's own workers and
            // timers.
            base.OnExit();
            if (_threadClearCache != null)
            {
                _threadClearCache.Abort();
                _threadClearCache = null;
            }

            if (_threadLoadFileCache != null)
            {
                _threadLoadFileCache.Abort();
                _threadLoadFileCache = null;
            }

            if (_taskTip != null)
            {
                _taskTip.Stop();
            }

            if (_startCheckShowTips != null)
            {
                _startCheckShowTips.Stop();
            }

            if (_taskClearCacheFail != null)
            {
                _taskClearCacheFail.Stop();
            }

            if (_taskShowDownloadDirWarning != null)
            {
                _taskShowDownloadDirWarning.Stop();
            }

            // Hides the tip directly because the task that would hide it has just been stopped.
            _transTip.gameObject.SetActive(false);

            // Handles are cleared so that the next OnEnter starts with no old task references.
            _taskTip = null;
            _startCheckShowTips = null;
            _taskClearCacheFail = null;
            _taskShowDownloadDirWarning = null;
            UnregisterModal();
        }

        /// <summary>
        /// Copies every model value into its control, then clears that page's modify flag. A
        /// Toggle, InputField or Dropdown fires its change handler only when the assigned value
        /// differs from the current one, so a load can set flags, enable Apply or send statistic
        /// events. The call to RefreshApplyButton(false, true) at the end returns Apply to its
        /// disabled look.
        /// </summary>
        private void OnShowPanel()
        {
            //公共设置
            _commonSetup.isOn = true;
            // Selecting the common tab above also fires its tab handler, which records a statistic
            // event.
            _togglerTextSTEnableBySelect.isOn = PublicSettingManager.Instance.PublicSettingModel.EnableShortcutToolBySelect;

            // The association result is only logged and is not applied to any toggle.
            bool bRet = DefaultOpenExe.Instance.IsAssocFileTypeEx("YanYi_pptx", ".pptx");
            if (bRet) {
                UnityEngine.Debug.Log("IsAssocFileTypeEx bRet = true");
            } else {
                UnityEngine.Debug.Log("IsAssocFileTypeEx bRet = false");
            }

            _togglerTextSTEnableByRightMenu.isOn = PublicSettingManager.Instance.PublicSettingModel.EnableShortcutToolByRightMenu;
            _toggleBasicOperationShortcut.isOn = PublicSettingManager.Instance.PublicSettingModel.EnableBasicOperationShortcut;
            _isModifyCommon = false;
            //自动备份
            _togglerAutoback.isOn = PublicSettingManager.Instance.PublicSettingModel.autoBackupConfig.isSysEnable;
            // The model stores the interval in seconds and the field shows minutes. Example: 600
            // seconds shows as 10; integer division drops any remainder.
            _saveInterCacheVal = PublicSettingManager.Instance.PublicSettingModel.autoBackupConfig.autoBackupTimeInterval / 60;
            // While auto-backup is on, assigning the text runs OnBacktimeIntervalValueChanged.
            // Example: "5" has one digit, so it starts the one-second check, which then passes.
            _inputAutobackTime.text = _saveInterCacheVal.ToString();
            _isModifyAutobackup = false;

            //下载设置
            RefreshDownloadDirText(PublicSettingManager.Instance.PublicSettingModel.downloadDirectory);
            _txtDownloadDirWarning.gameObject.SetActive(false);
            InitClearCacheTip();
            // Shows (0.00M) until the scan queued by the worker thread replaces it with the real
            // size.
            RefreshFileCacheText(0);
            StartLoadCacheThread();
            _isModifyDownload = false;

            //原语言设置
            _dropdownLanguage.value = (int)PublicSettingManager.Instance.PublicSettingModel.language;
            _isModifyLanguage = false;

            //设置资源
            _dropdownResource.value = (int)PublicSettingManager.Instance.PublicSettingModel.resourceRegion;
            _isModifyResource = false;

            //流畅度
            _dlgFrameRateSetup.FrameRate = PublicSettingManager.Instance.PublicSettingModel.FrameRate;
            _isModifyFrameRate = false;

            //录制设置
            _dropdownRecorder.value = PublicSettingManager.Instance.PublicSettingModel.recorderResolutionLevel;
            _isModifyRecord = false;

            //智能服务
            _toggleIntelligentSwitch.isOn = PublicSettingManager.Instance.PublicSettingModel.intelligentSwitch;
            _isModifyIntelligent = false;

            // isInit forces the disabled look even though the loads above may have enabled Apply.
            RefreshApplyButton(false, true);
            // Captions are set after the values are loaded.
            SetLanguage();
        }

        //保存
        private void OnBtnSaveClick()
        {
            // Saving closes the dialog only if validation passed; on failure the dialog stays
            // open.
            if (ApplySetting(true))
            {
                // Close is reached only after SaveConfig has run.
                UIManager.Instance.Close(this);
            }
        }

        //取消
        private void OnBtnCancelClick()
        {
            // Cancel closes without touching the model, so edits that weren't applied are dropped;
            // OnShowPanel reloads from the model the next time the dialog enters.
            UIManager.Instance.Close(this);
        }

        //应用
        private void OnBtnApplyClick()
        {
            // Apply takes the same all-pages path as Save and then also closes, so it differs from
            // Save only in greying the Apply button first.
            if (ApplySetting(true))
            {
                RefreshApplyButton(false);
                UIManager.Instance.Close(this);
            }
        }

        private void OnBtnCloseClick()
        {
            // Close behaves like Cancel.
            UIManager.Instance.Close(this);
        }

        /// <summary>
        /// Writes dialog values into the shared model and saves the config. With isAll it copies
        /// every page; otherwise it copies only the page whose tab toggle is on. Returns false,
        /// without saving, when the enabled auto-backup interval is invalid.
        /// </summary>
        private bool ApplySetting(bool isAll)
        {
            // Edits go straight into the model instance that PublicSettingManager returns, and
            // SaveConfig below then persists it.
            PublicSettingModel model = PublicSettingManager.Instance.PublicSettingModel;
            if (isAll)
            {
                //自动备份 变量保存需要确认设置正确的值
                bool autobackupIsOn = _togglerAutoback.isOn;
                // The interval is validated and saved only while auto-backup is enabled; when
                // disabled, the previous interval is kept in the model.
                if (autobackupIsOn)
                {
                    // On a failed check the model is untouched for every page, because this return
                    // comes before any write.
                    if (!CheckIsValidInput(_inputAutobackTime.text))
                    {
                        // Switches to the auto-backup page so the user sees the clamped value and
                        // the tip that explain why saving was refused.
                        if (!_autoBackupSetup.isOn)
                            _autoBackupSetup.isOn = true;
                        return false;
                    }

                    // Converts minutes back to seconds. Example: 15 becomes 900.
                    model.autoBackupConfig.autoBackupTimeInterval = Convert.ToInt32(_inputAutobackTime.text) * 60;
                }

                // The enabled flag is stored whether or not the interval was written.
                model.autoBackupConfig.isSysEnable = autobackupIsOn;

                //公共设置
                model.EnableShortcutToolBySelect = _togglerTextSTEnableBySelect.isOn;
                model.EnableShortcutToolByRightMenu = _togglerTextSTEnableByRightMenu.isOn;
                model.EnableBasicOperationShortcut = _toggleBasicOperationShortcut.isOn;

                //下载设置
                model.downloadDirectory = _downloadDir.text.Trim();

                //原语言设置
                model.language = (LanguageType)_dropdownLanguage.value;

                //资源设置
                model.resourceRegion = (ResourceType)_dropdownResource.value;

                //流畅度设置
                model.FrameRate = _dlgFrameRateSetup.FrameRate;

                //录制设置
                model.recorderResolutionLevel = _dropdownRecorder.value;

                //智能服务
                model.intelligentSwitch = _toggleIntelligentSwitch.isOn;

                // All flags are cleared together because every page was just written.
                _isModifyCommon = false;
                _isModifyAutobackup = false;
                _isModifyDownload = false;
                _isModifyLanguage = false;
                _isModifyResource = false;
                _isModifyFrameRate = false;
                _isModifyRecord = false;
                _isModifyIntelligent = false;
            }
            else
            {
                // The tabs behave as a group, so only the first active tab in this order is
                // applied.
                if (_commonSetup.isOn)
                {
                    // The per-tab path writes only the selected page and clears only that page's
                    // flag, so edits on other pages stay pending.
                    model.EnableShortcutToolBySelect = _togglerTextSTEnableBySelect.isOn;
                    model.EnableShortcutToolByRightMenu = _togglerTextSTEnableByRightMenu.isOn;
                    model.EnableBasicOperationShortcut = _toggleBasicOperationShortcut.isOn;
                    _isModifyCommon = false;
                }
                else if (_autoBackupSetup.isOn)
                {
                    // Unlike the all-pages path, a failed interval here doesn't switch tabs,
                    // because this branch runs only when the auto-backup tab is already selected.
                    bool autobackupIsOn = _togglerAutoback.isOn;
                    if (autobackupIsOn)
                    {
                        if (!CheckIsValidInput(_inputAutobackTime.text))
                        {
                            return false;
                        }

                        model.autoBackupConfig.autoBackupTimeInterval = Convert.ToInt32(_inputAutobackTime.text) * 60;
                    }

                    model.autoBackupConfig.isSysEnable = autobackupIsOn;
                    _isModifyAutobackup = false;
                }
                else if (_downloadSetup.isOn)
                {
                    // Trim removes surrounding spaces; the trailing backslash added by
                    // RefreshDownloadDirText is kept.
                    model.downloadDirectory = _downloadDir.text.Trim();
                    _isModifyDownload = false;
                }
                else if (_languageSetup.isOn)
                {
                    model.language = (LanguageType)_dropdownLanguage.value;
                    _isModifyLanguage = false;
                }
                else if (_resourceSetup.isOn)
                {
                    model.resourceRegion = (ResourceType)_dropdownResource.value;

                    _isModifyResource = false;
                }
                else if (_frameRateToggle.isOn)
                {
                    model.FrameRate = _dlgFrameRateSetup.FrameRate;
                    _isModifyFrameRate = false;
                }
                else if (_recorderSetup.isOn)
                {
                    model.recorderResolutionLevel = _dropdownRecorder.value;
                    _isModifyRecord = false;
                }
                else if (_intelligentSetup.isOn)
                {
                    model.intelligentSwitch = _toggleIntelligentSwitch.isOn;
                    _isModifyIntelligent = false;
                }
            }

            // Reached by both branches; validation failures return before anything is persisted.
            PublicSettingManager.Instance.SaveConfig();
            return true;
        }

        /// <summary>
        /// Enables the Apply button on true. Passing false greys it out only when isInit is set, so
        /// switching to an unmodified tab never disables a button that another tab already enabled.
        /// </summary>
        private void RefreshApplyButton(bool canClick, bool isInit = false)
        {
            // Both branches colour the first Text found under the button, which is its caption.
            if (canClick)
            {
                _btnApply.interactable = true;
                _btnApply.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                if (isInit)
                {
                    // Only the initial load sets isInit; a successful Apply passes false without
                    // it and then closes the dialog.
                    _btnApply.interactable = false;
                    // Grey text colour for the disabled Apply button.
                    _btnApply.GetComponentInChildren<Text>().color = new Color32(148, 154, 164, 255);
                }
            }
        }

        /// <summary>
        /// Fills every caption from MultiLanguageDef. Tab labels are written to both the Normal and
        /// the Checkmark visuals, so the caption matches whichever of the two is shown.
        /// </summary>
        protected override void SetLanguage()
        {
            base.SetLanguage();
            _txtTitle.text = MultiLanguageDef.SETTING_SETTING;
            _txtBtnOk.text = MultiLanguageDef.Common_Confirm;
            _txtBtnCancel.text = MultiLanguageDef.Common_Cancel;
            _txtBtnApply.text = MultiLanguageDef.Common_Apply;

            _txtCommonSetup.text = MultiLanguageDef.SETTING_COMMON;
            _txtCommonSetupCheck.text = MultiLanguageDef.SETTING_COMMON;
            _txtTextTitle.text = MultiLanguageDef.SETTING_COMMON_TEXT_TITLE;
            _txtTextSelectEnable.text = MultiLanguageDef.SETTING_COMMON_TEXT_SELECT;
            _txtTextRightEnable.text = MultiLanguageDef.SETTING_COMMON_TEXT_RIGHT;


            _txtAutobackup.text = MultiLanguageDef.SETTING_AUTOBACKUP;
            _txtAutobackupCheck.text = MultiLanguageDef.SETTING_AUTOBACKUP;
            _txtAutobackupEnableTitle.text = MultiLanguageDef.SETTING_AUTOBACKUP;
            _txtAutobackupTimeTitle.text = MultiLanguageDef.SETTING_AUTOBACKUP_TIME_TITLE;
            // The tip text is wrapped in full-width parentheses.
            _txtAutobackupTip.text = string.Format("（{0}）", MultiLanguageDef.SETTING_AUTOBACKUP_TIME_TIPS);

            _txtAutobackFileCount.text = MultiLanguageDef.SETTING_AUTOBACKUP_SAVECOUNT;
            _txtAutoback_1.text = MultiLanguageDef.SETTING_AUTOBACKUP_TIME_INTERVAL;
            _txtAutoback_2.text = MultiLanguageDef.SETTING_AUTOBACKUP_TIME_MINUTES;
            _txtAutobackupEnable.text = MultiLanguageDef.SETTING_AUTOBACKUP_ENABLE;

            _txtDownload.text = MultiLanguageDef.SETTING_DOWNLOAD;
            _txtDownloadCheck.text = MultiLanguageDef.SETTING_DOWNLOAD;
            _txtDownloadTitle.text = MultiLanguageDef.SETTING_DOWNLOAD_DIR_TITLE;
            _txtDownloadDirTip.text = MultiLanguageDef.SETTING_DOWNLOAD_DIR_TIP;
            _txtDownloadDirWarning.text = MultiLanguageDef.SETTING_DOWNLOAD_DIR_WARNING;

            _txtBtnOpenDir.text = MultiLanguageDef.SETTING_DOWNLOAD_DIR_OPENDIR;
            _txtBtnChangeDir.text = MultiLanguageDef.SETTING_DOWNLOAD_DIR_CHANGEDIR;

            _txtCahceTitle.text = MultiLanguageDef.SETTING_DOWNLOAD_CACHE_TITLE;
            _txtBtnClearCache.text = MultiLanguageDef.SETTING_DOWNLOAD_CACHE_CLEAR;

            _txtLanguage.text = MultiLanguageDef.SETTING_LANGUAGE;
            _txtLanguageCheck.text = MultiLanguageDef.SETTING_LANGUAGE;
            _txtLanguageTitle.text = MultiLanguageDef.SETTING_LANGUAGE;
            _txtLanguageChoose.text = MultiLanguageDef.SETTING_LANGUAGE_CHOOSE;

            _txtResource.text = MultiLanguageDef.SETTING_RESOURCE;
            _txtResourceCheck.text = MultiLanguageDef.SETTING_RESOURCE;
            _txtResourceTitle.text = MultiLanguageDef.SETTING_RESOURCE;
            _txtResourceChoose.text = MultiLanguageDef.SETTING_RESOURCE_CHOOSE;
        }

        /// <summary>
        /// Runs only when the tab is selected (value true): it records a statistic event and
        /// re-evaluates Apply from _isModifyCommon. Deselection does nothing.
        /// </summary>
        private void OnToggleCommonSetupValueChanged(bool value)
        {
            if (value)
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet]);
                RefreshApplyButton(_isModifyCommon);
            }
        }

        /// <summary>
        /// Records the open or the close statistic event to match the new value, then marks the
        /// common page modified. It also fires when OnShowPanel loads a value that differs from the
        /// current one.
        /// </summary>
        private void OnToggleTextSTEnableByRightMenuValueChanged(bool value)
        {
            if (value)
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_RightShow]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_RightShow_Close]);
            }
            _isModifyCommon = true;
            RefreshApplyButton(true);
        }

        /// <summary>
        /// Same pattern as the right-menu handler, for the toolbar shown on text selection.
        /// </summary>
        private void OnToggleTextSTEnableBySelectValueChanged(bool value)
        {
            if (value)
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_SelectShow]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_SelectShow_Close]);
            }
            _isModifyCommon = true;
            RefreshApplyButton(true);
        }
        /// <summary>
        /// Same pattern, for the default-open option, with its own pair of statistic events.
        /// </summary>
        private void OnToggleDefaultOptionValueChanged(bool value)
        {
            if (value)
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_DefaultOpenExe]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_DefaultOpenExe_Close]);
            }
            _isModifyCommon = true;
            RefreshApplyButton(true);
        }
        /// <summary>
        /// Same pattern, for the basic operation shortcut option.
        /// </summary>
        private void OnToggleBasicOperationShortcutValueChanged(bool value)
        {
            if (value)
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_OpenShortcut]);
            }
            else
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_BasicSet_OpenShortcut_Close]);
            }
            _isModifyCommon = true;
            RefreshApplyButton(true);
        }


        #region 自动备份
        /// <summary>
        /// Re-evaluates Apply from the auto-backup flag when this tab is selected.
        /// </summary>
        private void OnToggleAutoBackupValueChanged(bool value)
        {
            if (value)
            {
                RefreshApplyButton(_isModifyAutobackup);
            }
        }

        /// <summary>
        /// On end of edit the text is normalised and validated straight away, replacing any pending
        /// delayed check.
        /// </summary>
        private void OnBacktimeIntervalEditEnd(string val)
        {
            // Ignored while auto-backup is off; SetAutobackSystemActive also disables the field
            // then.
            if (!_togglerAutoback.isOn) return;

            // If the corrected text differs, setting it runs OnBacktimeIntervalValueChanged, which
            // may start a new delayed check; the Stop just below cancels it.
            _inputAutobackTime.text = CorrectInputTime(val);
            if (_startCheckShowTips != null)
                _startCheckShowTips.Stop();

            // Validates the original argument rather than the corrected text; both parse to the
            // same number, for example "05" and "5" both give 5.
            CheckIsValidInput(val);

            // Light blue is the resting colour; pointer down switches it to white while editing.
            _inputAutobackTime.textComponent.color = new Color32(126, 206, 244, 255);
        }

        private void OnBacktimeIntervalValueChanged(string val)
        {
            // Ignored while auto-backup is off.
            if (!_togglerAutoback.isOn) return;

            if (_startCheckShowTips != null)
                _startCheckShowTips.Stop();

            // Writing the corrected text re-enters this handler with the corrected string. For
            // that string CorrectInputTime changes nothing, so the text doesn't change again and
            // the recursion stops after one level.
            _inputAutobackTime.text = CorrectInputTime(val);

            // A single digit may be the start of a longer number, so validation waits one second
            // instead of clamping immediately. Example: typing "1" then "5" quickly should give
            // 15, not 3.
            if (val.Length == 1)
            {
                // 用户还未输入完成，等1s后才去判断数值是否合法
                _startCheckShowTips = Task.CreateTask(WaitForShowTis(val), true);
            }

            // Two or more digits are validated immediately; restarting the pending one-second
            // check above keeps a stale single-digit check from firing later.
            if (val.Length >= 2)
            {
                CheckIsValidInput(val);
            }

            // Marks the page modified on every change, including changes that code makes to the
            // text.
            _isModifyAutobackup = true;
            RefreshApplyButton(true);
        }

        /// <summary>
        /// Toggle handler: updates the page's enabled or greyed look and marks the page modified.
        /// </summary>
        private void OnToggeleActiveAutobackSystem(bool enable)
        {
            SetAutobackSystemActive(enable);
            _isModifyAutobackup = true;
            RefreshApplyButton(true);
        }

        /// <summary>
        /// Changes only the presentation, by greying or whitening the labels, enabling the input
        /// and swapping the title background. The model is written by ApplySetting.
        /// </summary>
        private void SetAutobackSystemActive(bool enable)
        {
            // 0x91 / 255 is about 0.569, the grey used for disabled labels.
            float grayScale = 0x91 / 255.0f;

            _txtAutobackTimeTitle.color = enable ? Color.white : new Color(grayScale, grayScale, grayScale);

            _txtAutoback_1.color = enable ? Color.white : new Color(grayScale, grayScale, grayScale);
            _txtAutoback_2.color = enable ? Color.white : new Color(grayScale, grayScale, grayScale);
            _inputAutobackTime.enabled = enable;

            if (!enable)
            {
                _txtAutobackInternalTime.gameObject.SetActive(false);
            }
            else
            {
                _txtAutobackInternalTime.color = new Color32(126, 206, 244, 255);
                _txtAutobackInternalTime.gameObject.SetActive(true);
            }
            _imgAutobackTimeTitleNor.SetActive(enable);
            _imgAutobackTimeTitleNorDis.SetActive(!enable);
        }


        /// <summary>
        /// Shows the range tip for three seconds. It runs through _taskTip, so a new tip restarts
        /// the timer.
        /// </summary>
        private IEnumerator ShowTips()
        {
            _transTip.gameObject.SetActive(true);
            yield return new WaitForSeconds(3.0f);
            _transTip.gameObject.SetActive(false);
        }

        /// <summary>
        /// One second later it validates the value captured at the keystroke, not the field's
        /// current text. Any further edit stops this task first.
        /// </summary>
        private IEnumerator WaitForShowTis(string val)
        {
            yield return new WaitForSeconds(1.0f);
            CheckIsValidInput(val);
        }

        /// <summary>
        /// Accepts whole minutes in the range 3..120. Empty input is treated as -1 and clamped to
        /// 3; out-of-range input is overwritten with the nearest bound and a three-second tip is
        /// shown. Non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        private bool CheckIsValidInput(string str)
        {
            int val = -1;
            if (!string.IsNullOrEmpty(str))
                val = Convert.ToInt32(str);

            // Example: "150" becomes "120" and returns false, "2" becomes "3", and "45" returns
            // true with no change. Writing the bound re-enters OnBacktimeIntervalValueChanged,
            // which validates the replacement, and both "120" and "3" pass.
            if (val < 3 || val > 120)
            {
                // Anything above 120 becomes "120"; everything else invalid, including empty,
                // becomes "3".
                _inputAutobackTime.text = val > 120 ? "120" : "3";
                if (_taskTip != null)
                    _taskTip.Stop();
                _taskTip = new Task(ShowTips(), true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Strips leading zeros but always keeps the last character, so "007" becomes "7" and "00"
        /// becomes "0". Strings of one character are returned unchanged.
        /// </summary>
        private string CorrectInputTime(string value)
        {
            string newVal = value;
            if (value.Length >= 2)
            {
                // Each leading zero moves the cut one place further; the loop stops at the first
                // non-zero digit.
                for (int i = 0; i < value.Length - 1; i++)
                {
                    if ('0'.Equals(value[i]))
                    {
                        // newVal is always cut from the original value, so after k leading zeros
                        // it equals value without its first k characters. Example: "0120" is cut
                        // to "120" at i = 0, and at i = 1 the '1' stops the loop.
                        newVal = value.Substring(i + 1);
                    }
                    else
                        break;
                }
            }

            return newVal;
        }

        private void OnPointerEnterAutobackInput(PointerEventData eventData)
        {
            ShowBanAutobackCursor();
        }

        private void OnPointerExitAutobackInput(PointerEventData eventData)
        {
            HideBanAutobackCursor();
        }

        /// <summary>
        /// Ignored while auto-backup is off.
        /// </summary>
        private void OnPointerDownAutobackInput(PointerEventData eventData)
        {
            if (!_togglerAutoback.isOn) return;

            _inputAutobackTime.textComponent.color = Color.white;
        }

        private void ShowBanAutobackCursor()
        {
        }

        private void HideBanAutobackCursor()
        {
        }
        #endregion

        #region 下载设置
        /// <summary>
        /// Unlike most tab handlers, the statistic event fires on deselection too, because it sits
        /// outside the value check.
        /// </summary>
        private void OnDownloadSetupValueChanged(bool value)
        {
            if (value)
            {
                RefreshApplyButton(_isModifyDownload);
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_DownloadSet]);
        }

        /// <summary>
        /// Blanks the old tip, locks the button and shows the spinner before the worker thread
        /// starts.
        /// </summary>
        private void OnBtnClearCacheClick()
        {
            _clearCacheTip.text = string.Empty;
            _btnClearCache.GetComponent<Button>().interactable = false;

            _txtFileCache.gameObject.SetActive(false);
            _waitingCircle.gameObject.SetActive(true);

            // The coroutine runs on this MonoBehaviour, so it stops if the dialog object is
            // disabled or destroyed.
            _loadingCoroutine = StartCoroutine(Circle());
            // Clearing starts only when no size-loading thread is running; otherwise the button
            // stays disabled and the circle keeps spinning with no clear under way.
            if (_threadLoadFileCache == null || !_threadLoadFileCache.IsAlive)
            {
                // The statistic event is recorded only when a clear actually starts.
                StartClearCacheThread();
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_DownloadSet_ClearCache]);
            }
        }

        private void OnBtnChangeDirClick()
        {
            // An empty path means the folder dialog was cancelled, and nothing changes.
            string path = FilePickerUtility.OpenBrowseForFolder(string.Empty, MultiLanguageDef.SETTING_DOWNLOAD_DIR_CHOOSE);

            if (!string.IsNullOrEmpty(path))
            {
                // An accepted path replaces the field text, which marks the download page modified
                // through the field's change handler. A rejected path restarts the two-second
                // warning.
                if (CheckDownloadDir(path))
                {
                    RefreshDownloadDirText(path);
                }
                else
                {
                    if (_taskShowDownloadDirWarning != null)
                    {
                        _taskShowDownloadDirWarning.Stop();
                    }
                    _taskShowDownloadDirWarning = Task.CreateTask(ShowDownloadWarning(), true);
                }
            }
        }

        private void OnBtnOpenDirClick()
        {
            string path = _downloadDir.text.Trim();
            // Nothing happens for an empty path or a folder that doesn't exist.
            if (Directory.Exists(path))
            {
                // Opens the platform file explorer with the folder selected. The trailing
                // backslash is trimmed so that the folder itself, not its contents, is selected.
                Process.Start("Explorer", "/select,\"" + path.TrimEnd('\\') + "\"");
            }
        }

        /// <summary>
        /// Every text change, including the ones made by code, marks the page modified and enables
        /// Apply.
        /// </summary>
        private void OnDownloadDirValueChangedClick(string value)
        {
            _isModifyDownload = true;
            RefreshApplyButton(true);
        }

        /// <summary>
        /// Clears the previous result and aligns the tip with the size label.
        /// </summary>
        private void InitClearCacheTip()
        {
            _clearCacheTip.text = string.Empty;
            RefreshClearCacheTipPos();
        }

        /// <summary>
        /// 加载清理缓存的界面数据
        /// </summary>
        private void LoadCache()
        {
            // The whole size scan is queued back onto the main thread, so the worker thread only
            // hands off work and the directory walk runs on the main thread.
            Loom.QueueOnMainThread(() =>
            {
                long fileCacheLength = GetFileCache();
                // RefreshFileCacheText also realigns the tip to the new label width.
                RefreshFileCacheText(fileCacheLength);
            });
        }

        /// <summary>
        /// 刷新清理缓存提示位置
        /// </summary>
        private void RefreshClearCacheTipPos()
        {
            // Resizes the size label to fit its text, then moves the tip onto the label's
            // position.
            _txtFileCache.rectTransform.sizeDelta = new Vector2(_txtFileCache.preferredWidth, _txtFileCache.rectTransform.sizeDelta.y);
            _clearCacheTip.rectTransform.anchoredPosition = _txtFileCache.rectTransform.anchoredPosition;
        }

        /// <summary>
        /// 刷新下载目录
        /// </summary>
        private void RefreshDownloadDirText(string url)
        {
            // Empty input leaves the field unchanged; otherwise a trailing backslash is
            // guaranteed. Example: "D:\Down" becomes "D:\Down\".
            if (!string.IsNullOrEmpty(url))
            {
                if (!url.EndsWith("\\"))
                {
                    url += "\\";
                }
                // Setting the text fires OnDownloadDirValueChangedClick.
                _downloadDir.text = url;
            }
        }

        /// <summary>
        /// 刷新文件缓存的提示
        /// </summary>
        private void RefreshFileCacheText(long cacheLength)
        {
            // Zero is written as a fixed string so an empty cache reads as 0.00M.
            if (cacheLength == 0)
            {
                // The zero text is fixed, while the N2 formats below follow the current culture's
                // separators.
                _txtFileCache.text = "(0.00M)";
                RefreshClearCacheTipPos();
            }
            else
            {
                // Uses 1024-based units with two decimals. Example: 1572864 bytes shows as
                // (1.50M); anything under 1024 is shown in whole bytes.
                long G = 1024L * 1024 * 1024;
                long M = 1024L * 1024;
                long K = 1024L;
                string text = string.Empty;
                // Example: 3221225472 bytes is exactly 3 G and shows (3.00G); 2048 bytes shows
                // (2.00K).
                if (cacheLength >= G)
                {
                    text = string.Format("{0:N2}G", (double)cacheLength / G);
                }
                else if (cacheLength >= M)
                {
                    text = string.Format("{0:N2}M", (double)cacheLength / M);
                }
                else if (cacheLength >= K)
                {
                    text = string.Format("{0:N2}K", (double)cacheLength / K);
                }
                else
                {
                    text = string.Format("{0}B", cacheLength);
                }

                _txtFileCache.text = string.Format("({0})", text);
                RefreshClearCacheTipPos();
            }
        }

        /// <summary>
        /// 缓存文件路径
        /// </summary>
        /// <returns></returns>
        private string[] GetFileCachePath()
        {
            // The auto-backup root is the only path that is counted and cleared, so the cache size
            // shown is the size of that folder.
            string autoBackupRootDirectory = MonoSingleton<AutoBackupSystem>.Instance.autoBackupRootDirectory;
            return new string[] { autoBackupRootDirectory };
        }

        /// <summary>
        /// 获取fileCache大小
        /// </summary>
        /// <returns></returns>
        private long GetFileCache()
        {
            // Adds up each path; a path that doesn't exist adds 0.
            string[] fileCachePath = GetFileCachePath();
            long cacheLength = 0;
            for (int i = 0; i < fileCachePath.Length; i++)
            {
                cacheLength += GetFileOrDirLength(fileCachePath[i]);
            }
            return cacheLength;
        }

        /// <summary>
        /// 获取指定目录长度
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private long GetFileOrDirLength(string path)
        {
            if (path == null)
            {
                return 0;
            }

            // Recursive byte total of a file or directory tree; a null path counts as 0 and a path
            // that is neither file nor directory also yields 0. Symbolic links or unreadable
            // folders are not handled here, so an IO exception propagates to the caller.
            long lenght = 0;
            if (File.Exists(path))
            {
                FileInfo file = new FileInfo(path);
                lenght = file.Length;
            }
            else if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                // Only files directly in this directory are counted here; subdirectories are added
                // by the recursion below.
                FileInfo[] files = dir.GetFiles();
                for (int j = 0; j < files.Length; j++)
                {
                    lenght += files[j].Length;
                }

                DirectoryInfo[] dirs = dir.GetDirectories();
                for (int j = 0; j < dirs.Length; j++)
                {
                    // The recursion goes as deep as the folders are nested.
                    lenght += GetFileOrDirLength(dirs[j].FullName);
                }
            }
            return lenght;
        }

        /// <summary>
        /// 显示清除缓存的提示
        /// </summary>
        /// <param name="success"></param>
        private void ShowClearCacheTip(bool success)
        {
            // Success shows in light blue and failure in red.
            if (success)
            {
                _clearCacheTip.text = MultiLanguageDef.SETTING_DOWNLOAD_CACHE_SUCCESS;
                _clearCacheTip.color = new Color32(85, 171, 240, 255);
            }
            else
            {
                _clearCacheTip.text = MultiLanguageDef.SETTING_DOWNLOAD_CACHE_FAIL;
                _clearCacheTip.color = Color.red;
            }

            // The spinner is hidden and its rotation coroutine stopped here, whatever the outcome.
            _waitingCircle.gameObject.SetActive(false);
            if (_loadingCoroutine != null)
            {
                StopCoroutine(_loadingCoroutine);
                _loadingCoroutine = null;
            }
        }

        /// <summary>
        /// 清理缓存
        /// </summary>
        private void ClearCache()
        {
            // Runs on the _threadClearCache worker. Only the file-system work and the sleep happen
            // here; UI work is queued to the main thread.
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            string[] paths = GetFileCachePath();
            bool success = true;
            for (int i = 0; i < paths.Length; i++)
            {
                // Every path is attempted even after one fails; success only records whether any
                // deletion failed.
                if (!DeleteFileOrDir(paths[i]) && success)
                {
                    success = false;
                }
            }
            sw.Stop();
            // Pads the clear operation to at least one second so the waiting circle is visible
            // rather than flashing. Example: a 300 ms delete sleeps a further 700 ms.
            if (sw.ElapsedMilliseconds <= 1000)
            {
                Thread.Sleep(1000 - (int)sw.ElapsedMilliseconds);
            }

            // UI objects may only be touched on the Unity main thread, so the result is marshalled
            // back through Loom.
            Loom.QueueOnMainThread(() =>
            {
                if (success)
                {
                    // Sets the size to zero without scanning again.
                    RefreshFileCacheText(0);
                    OnClearCacheSuccess();
                }
                else
                {
                    // On failure some files may remain, so the size is recomputed instead of
                    // showing zero.
                    StartLoadCacheThread();
                    // The failure tip shows for two seconds and then its text is cleared.
                    _taskClearCacheFail = Task.CreateTask(OnClearCacheFail(),true);
                }
            });
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool DeleteFileOrDir(string path)
        {
            // A null path counts as success and deletes nothing.
            if (path == null)
            {
                return true;
            }
            // A file path deletes the file itself.
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e, "");
                    return false;
                }
            }
            else if (Directory.Exists(path))
            {
                // For a directory, only its contents are deleted and the directory itself stays.
                // Subdirectories go first, each deleted recursively, then the top-level files. The
                // first exception stops the rest and returns false, leaving the remaining entries
                // in place.
                try
                {
                    string[] dirs = Directory.GetDirectories(path);
                    string[] files = Directory.GetFiles(path);
                    for (int i = 0; i < dirs.Length; i++)
                    {
                        Directory.Delete(dirs[i], true);
                    }

                    for (int i = 0; i < files.Length; i++)
                    {
                        File.Delete(files[i]);
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e, "");
                    return false;
                }

            }
            // A path that is neither a file nor a directory counts as success.
            return true;
        }

        /// <summary>
        /// 清理缓存成功
        /// </summary>
        private void OnClearCacheSuccess()
        {
            _waitingCircle.gameObject.SetActive(false);
            ShowClearCacheTip(true);
        }

        /// <summary>
        /// 清理缓存失败
        /// </summary>
        private IEnumerator OnClearCacheFail()
        {
            // Shows the red failure text and stops the spinner right away; the wait below only
            // governs how long the text stays.
            ShowClearCacheTip(false);
            yield return new WaitForSeconds(2.0f);
            _clearCacheTip.text = string.Empty;
        }

        /// <summary>
        /// Any running scan is aborted before a new one starts, so only one size-loading thread
        /// exists at a time.
        /// </summary>
        private void StartLoadCacheThread()
        {
            if (_threadLoadFileCache != null)
            {
                _threadLoadFileCache.Abort();
            }

            // IsBackground lets the process exit without waiting for this thread.
            _threadLoadFileCache = new Thread(LoadCache);
            _threadLoadFileCache.IsBackground = true;
            _threadLoadFileCache.Start();
        }

        private void StartClearCacheThread()
        {
            if (_threadClearCache != null)
            {
                _threadClearCache.Abort();
            }
            // Marked as a background thread for the same reason as the load thread.
            _threadClearCache = new Thread(ClearCache);
            _threadClearCache.IsBackground = true;
            _threadClearCache.Start();
        }

        /// <summary>
        /// A directory is rejected if it contains any of these punctuation characters; the warning
        /// is then shown for two seconds.
        /// </summary>
        private bool CheckDownloadDir(string path)
        {
            // Example: "D:\My#Files" contains "#" and is rejected, while "D:\Files" passes.
            string[] values = new string[]
            {
                "!",
                "@",
                "#",
                "$",
                "%",
                "^",
                "&",
                "*",
                "=",
                "{",
                "}",
            };

            bool result = true;
            for (int i = 0; i < values.Length; i++)
            {
                if (path.Contains(values[i]))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private IEnumerator ShowDownloadWarning()
        {
            // Shows the warning for two seconds; a new rejection restarts the timer through
            // _taskShowDownloadDirWarning.
            _txtDownloadDirWarning.gameObject.SetActive(true);
            yield return new WaitForSeconds(2.0f);
            _txtDownloadDirWarning.gameObject.SetActive(false);
        }

        /// <summary>
        /// Spins the waiting circle 4 degrees per frame until ShowClearCacheTip stops the
        /// coroutine.
        /// </summary>
        private IEnumerator Circle()
        {
            while (true)
            {
                // A negative Z rotation turns the circle clockwise on screen. The speed follows
                // the frame rate: at 60 frames per second it is 240 degrees per second.
                _waitingCircle.Rotate(0, 0, -4);
                yield return null;
            }
        }
        #endregion

        #region 语言设置
        /// <summary>
        /// As on the download tab, the statistic event fires on both selection and deselection.
        /// </summary>
        private void OnToggleLanguageSetupValueChanged(bool value)
        {
            if (value)
            {
                RefreshApplyButton(_isModifyLanguage);
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_LanguageSet]);
        }

        /// <summary>
        /// 刷新语言下拉菜单
        /// </summary>
        private void InitLanguageDropDownOptions()
        {
            // Options are built in enum order, keeping only the types found in LanguageDic.
            List<Dropdown.OptionData> datas = new List<Dropdown.OptionData>();

            // Enum values missing from LanguageDic are skipped, which shifts the indices of every
            // later option relative to the enum values used on load and save.
            foreach (LanguageType type in Enum.GetValues(typeof(LanguageType)))
            {
                if (LanguageSetting.LanguageDic.ContainsKey(type))
                {
                    string name = LanguageSetting.LanguageDic[type];
                    datas.Add(new Dropdown.OptionData(name));
                }
            }

            // Assigning the list replaces whatever options the prefab held.
            _dropdownLanguage.options = datas;
        }

        /// <summary>
        /// Any change of selection, including the value set in OnShowPanel, marks the page modified
        /// and records a statistic event.
        /// </summary>
        private void OnDropdownLanguageValueChanged(int value)
        {
            _isModifyLanguage = true;
            RefreshApplyButton(true);
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_LanguageSet_Select]);
        }
        #endregion


        #region 资源设置
        /// <summary>
        /// Re-evaluates Apply from the resource flag when this tab is selected.
        /// </summary>
        private void OnToggleResourceSetupValueChanged(bool value)
        {
            if (value)
            {
                RefreshApplyButton(_isModifyResource);
            }
        }

        /// <summary>
        /// 刷新资源下拉菜单
        /// </summary>
        private void InitResourceDropDownOptions()
        {
            // Options are built in enum order, keeping only the types found in ResourceDic.
            List<Dropdown.OptionData> datas = new List<Dropdown.OptionData>();

            // Same index and enum alignment rule as the language list.
            foreach (ResourceType type in Enum.GetValues(typeof(ResourceType)))
            {
                if (ResourceSetting.ResourceDic.ContainsKey(type))
                {
                    string name = ResourceSetting.ResourceDic[type];
                    datas.Add(new Dropdown.OptionData(name));
                }
            }

            _dropdownResource.options = datas;
        }

        /// <summary>
        /// Any change of selection marks the resource page modified and enables Apply.
        /// </summary>
        private void OnDropdownResourceValueChanged(int value)
        {
            _isModifyResource = true;
            RefreshApplyButton(true);
        }
        #endregion

        #region 流畅度设置
        /// <summary>
        /// RefreshToggle runs each time the tab opens; the statistic event fires on every change of
        /// the tab toggle.
        /// </summary>
        private void OnToggleFrameRateValueChanged(bool value)
        {
            if (value)
            {
                _dlgFrameRateSetup.RefreshToggle();
                RefreshApplyButton(_isModifyFrameRate);
            }
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_FluencySet]);
        }

        private void OnFrameRateValueChanged(bool bChanged)
        {
            _isModifyFrameRate = true;
            // bChanged is ignored; any notification marks the frame-rate page as modified.
            RefreshApplyButton(_isModifyFrameRate);
            // Records a statistic event for each frame-rate notification.
            StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.LogoMenu_GeneralSet_FluencySet_Select]);
        }

        #endregion

        #region 录制设置

        /// <summary>
        /// Options follow RecordConfigs order, and the saved level is that list index.
        /// </summary>
        private void InitRecorderDropDownOptions()
        {
            // The listener is attached only here, so when recording is unavailable no change ever
            // marks the recorder page modified.
            if (Recorder.UseRecord)
            {
                List<Dropdown.OptionData> dataList = new List<Dropdown.OptionData>();
                List<Recorder.RecordConfigModel> configs = MonoSingletonBase<Recorder>.Instance.RecordConfigs;

                for (int i = 0; i < configs.Count; i++)
                {
                    // Each option shows its config's title.
                    dataList.Add(new Dropdown.OptionData(configs[i].title));
                }

                _dropdownRecorder.options = dataList;

                _dropdownRecorder.onValueChanged.AddListener(OnDropdownRecorderValueChanged);
            }
        }

        /// <summary>
        /// Marks the recorder page modified and enables Apply.
        /// </summary>
        private void OnDropdownRecorderValueChanged(int value)
        {
            _isModifyRecord = true;
            RefreshApplyButton(true);
        }
        #endregion

        #region 智能服务

        /// <summary>
        /// Re-evaluates Apply from the intelligent-service flag when this tab is selected.
        /// </summary>
        private void OnToggleIntelligentValueChanged(bool value)
        {
            if (value)
            {
                RefreshApplyButton(_isModifyIntelligent);
            }
        }

        /// <summary>
        /// Any change of the switch marks the page modified and enables Apply.
        /// </summary>
        private void OnToggleIntelligentSwitchValueChanged(bool value)
        {
            _isModifyIntelligent = true;
            RefreshApplyButton(true);
        }
        #endregion

        #region Window 注册
        /// <summary>
        /// Adds this dialog to ModalProxy; OnEnter calls it at the end.
        /// </summary>
        public void RegisterModal()
        {
            ModalProxy.Instance.RegisterModal(this);
        }
        /// <summary>
        /// Removes this dialog from ModalProxy; OnExit calls it at the end.
        /// </summary>
        public void UnregisterModal()
        {
            ModalProxy.Instance.UnregisterModal(this);
        }
        #endregion

        /// <summary>
		/// 随开关选中状态隐藏自身的组件。
		/// </summary>
		private class DeactiveSelf : MonoBehaviour
        {
            /// <summary>
            /// A true argument, the owning tab being selected, hides this object.
            /// </summary>
            public void SetDeactive(bool deactive)
            {
                // Example: selecting a tab passes true and hides its Normal visual; deselecting
                // passes false and shows it again.
                gameObject.SetActive(!deactive);
            }
        }
    }
}
