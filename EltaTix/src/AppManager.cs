/*
 * Runs startup and shutdown for the Unity host. Awake picks a per-user roaming directory, writes
 * an INI file holding the main window handle, and sets up window procedure, updater and backup
 * work. BackupInitialize then uses the launch command to decide whether the window ends up hidden
 * or shown, and LateInitialize brings up many modules in a fixed order. The static _launcher built
 * by Parse_Command is read by both steps, so it must exist before BackupInitialize runs. Several
 * Init_ steps have a Release_ counterpart that removes files, unsubscribes handlers or releases
 * module state.
 */
using System;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Autofac;
using BasicOperation;
using CameraManager = SylaTec.CameraManager;
using EltaTix.CursorSystem;
using SylaTec;
using SylaTec.LO;
using PriviZo.ActionComponent;
using PriviZo.DataProvider.BaseData;
using UnityEngine;
using LordeMex;
using GarreLor;
using Debug = UnityEngine.Debug;
using DeskToolsComponent;
using PriviZo.Statistic;
using PriviZo.Clipboard;
using SVGImporter;
using Newtonsoft.Json.Linq;

namespace EltaTix
{
    public partial class AppManager : MonoBehaviour, IFocusable, IKeyboardResponser, IClipboardResponser
    {
        /// <summary> 启动命令解析器 </summary>
        private static PPTLauncher _launcher;
        /// <summary>
        /// Raised at the very start of LateInitialize, after the frame rate is raised but before
        /// the temp directory or any other module is initialised.
        /// </summary>
        public static Action OnBeforeInit;
        /// <summary>
        /// Raised at the end of LateInitialize, right after _lateInitFlag is set. If an exception
        /// escapes to LateInitialize's outer catch, it is never raised.
        /// </summary>
        public static Action OnInitComplete;
        public static Action<COPYDATASTRUCT> OnWinProc;

        /// <summary>
        /// Assigned in Awake, so it is null until Awake has run. Init_TmpDirectory and
        /// Init_AppTempConfig build their paths from it.
        /// </summary>
        public string RoamingDirctory
        {
            get { return roamingDirctory; }
        }

        #region Unity Methods

        /// <summary>
        /// Set on the first line of Awake, so it returns null when read before this component has
        /// awoken.
        /// </summary>
        public static AppManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Awake does only the early, window-level setup. Module startup is deferred to
        /// LateInitialize, which BackupInitialize reaches either at once or after the window style
        /// has been adjusted on a background thread.
        /// </summary>
        private void Awake()
        {
            // Both Debug.Log and LogHelper are used here; only the LogHelper lines carry timing
            // figures.
            Debug.Log("Awake");
            instance = this;
            isEditor = Application.isEditor;
            // A single try covers every step below. An exception in any one of them is logged, and
            // the remaining Awake steps are skipped.
            try
            {
                // Android uses the app's temporary cache path. Desktop uses the user's
                // ApplicationData folder plus the product name, with an "Editor" suffix in the
                // editor. For product "Foo", that is ...\Foo in a build and ...\FooEditor in the
                // editor, which keeps editor runs apart from installed ones.
                if (PlatformUtility.IsAndroid)
                {
                    roamingDirctory = Application.temporaryCachePath;
                }
                else
                {
                    if (Application.isEditor)
                    {
                        roamingDirctory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), string.Format("{0}Editor", Application.productName));
                    }
                    else
                    {
                        roamingDirctory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);
                    }
                }

                var time = Time.realtimeSinceStartup;
                LogHelper.Log(string.Format("AppManager Awake {0}", Time.realtimeSinceStartup));

                var backThread = Loom.Current;

                // The frame rate is held at 1 during early startup. LateInitialize raises it to 30
                // once module initialisation begins.
                Application.targetFrameRate = 1;

                CameraManager.UICamera.depth = 6;
                
                QualityManager.SetQualityByHardware();
                
                // In Dev builds this reads host settings from a JSON file. A missing required key
                // throws here, and the catch below then skips the rest of Awake.
                Init_RunEnvironment();

                // Must run after roamingDirctory is chosen, because it writes its INI file into
                // that directory.
                Init_AppTempConfig();

                time = Time.realtimeSinceStartup;
                // The window procedure is only set up on Windows; the elapsed time is logged on
                // every platform.
                if (PlatformUtility.IsWindows)
                {
                    Init_WndProc(MainWindowHandle);
                }

                LogHelper.Log(string.Format("Application Find MainWindow Handle time {0}", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_UpdaterModule();
                LogHelper.Log(string.Format("Application Start Updater time {0}", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                // Uses _launcher, so Parse_Command has to have run before Awake reaches this line.
                BackupInitialize();
                LogHelper.Log(string.Format("Application Backup Start time {0}", Time.realtimeSinceStartup - time));
                LogHelper.Log(string.Format("AppManager Awake end {0}", Time.realtimeSinceStartup - time));
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Forwards Unity's per-frame tick to the resolution viewer singleton.
        /// </summary>
        private void Update()
        {
            UIResolutionViewer.Instance.Update();
        }

        /// <summary>
        /// Handles commands delivered through CommandQueueManager.OnDealCallback, which
        /// LateInitialize subscribes to. A Prompt shows a toast only when its Param is a string. An
        /// Operation acts only for the two names checked below; any other name falls through
        /// silently. Any other command type throws.
        /// </summary>
        private void OnDealCommandCallback(CommandBody command)
        {
            switch (command.Type)
            {
                case CommandType.Prompt:
                    if (command.Param is string)
                    {
                        DlgToast.ShowToast(command.Param + "");
                    }
                    break;

                case CommandType.Operation:
                    // Unregistering turns off file dragging, shortcut keys, box selection, drag
                    // operations, 2D gizmo interaction and editor object selection. The register
                    // branch below turns the same six back on.
                    if (command.CustomName == "UnRegisterShortcutOperation")
                    {
                        DragFile.Release();
                        ShortcutKeysManager.Instance.Release();
                        SelectionManager.Instance.ISDrawBoxLineEnabled = false;
                        OperationManager.Instance.DragEnabled = false;
                        EasyGizmoManager.Instance.InteractableAllGizmo2D(false);
                        EditorObjectSelection.Instance.SetEnabled(false);
                    }
                    else if (command.CustomName == "RegisterShortcutOperation")
                    {
                        DragFile.Register();
                        ShortcutKeysManager.Instance.Init();
                        SelectionManager.Instance.ISDrawBoxLineEnabled = true;
                        OperationManager.Instance.DragEnabled = true;
                        EasyGizmoManager.Instance.InteractableAllGizmo2D(true);
                        EditorObjectSelection.Instance.SetEnabled(true);
                    }
                    break;
                default:
                    // Reached for any CommandType other than Prompt or Operation. The exception
                    // propagates to whoever raised the callback.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Builds the launcher with a single LauncherSender shared by the command parser and the
        /// launcher data handler. The handler is removed before being added, so calling this twice
        /// leaves only one OnLauncherListen subscription.
        /// </summary>
        private static void Parse_Command()
        {
            LauncherSender sender = new LauncherSender();
            _launcher = new PPTLauncher()
            {
                CommandsParser = new CommandsParser(sender),
                LauncherDataHandler = new LauncherDataHandler(sender),
            };
            _launcher.LauncherDataHandler.OnReceiveLauncherEvent -= OnLauncherListen;
            _launcher.LauncherDataHandler.OnReceiveLauncherEvent += OnLauncherListen;
            _launcher.Launch();
        }

        /// <summary>
        /// On desktop builds outside the editor, the launch command's hide flag picks between two
        /// paths. Both adjust the window style on a background thread and then queue follow-up work
        /// onto the main thread. In the editor and on Android, it goes straight to LateInitialize.
        /// If CommandsParser is null on desktop, neither branch runs.
        /// </summary>
        void BackupInitialize()
        {
            Debug.Log("BackupInitialize");
            if (!UnityEngine.Application.isEditor && !PlatformUtility.IsAndroid)
            {
                // Hidden launch: start from the window's current style read at index -16. Set the
                // highest bit of the 32-bit value, and clear the two bits covered by 0x00C00000.
                // For example, a style of 0x16CF0000 becomes 0x960F0000.
                if (_launcher.CommandsParser != null && _launcher.CommandsParser.CommandParam.hide)
                {
                    long wndStyle = WindowsAPI.GetWindowLong(MainWindowHandle, -16);
                    wndStyle |= 0x80000000L;
                    wndStyle &= 0xFF3FFFFFL;
                    
                    // Init success is sent right away in this branch, before the window is hidden.
                    // This branch itself does not call LateInitialize.
                    SendInitSuccess();
                    // DelayHideWnd sleeps on its own thread. Loom.QueueOnMainThread moves the
                    // setup-success message back to Unity's main thread.
                    Thread thread = new Thread(new ThreadStart(() => DelayHideWnd(2, wndStyle, () =>
                    {
                            Loom.QueueOnMainThread(() =>
                            {
                                _launcher?.CommandsParser?.SendSetupSuccessMsg();
                            });
                    })));
                    thread.IsBackground = true;
                    thread.Start();
                }
                else if (_launcher.CommandsParser != null && !_launcher.CommandsParser.CommandParam.hide)
                {
                    WindowController.Instance.SetWinShadow(MainWindowHandle);
                    // Visible launch: the style is built from zero rather than read from the
                    // window. 0 | 0x80000000 gives 0x80000000, and the AND mask leaves it
                    // unchanged, so the window gets exactly that one bit.
                    long wndStyle = 0;
                    wndStyle |= 0x80000000L;
                    wndStyle &= 0xFF3FFFFFL;
                    // The wait is one 20 ms step here, against two in the hidden branch.
                    // DelayHideWnd first hides the window, and the queued callback then shows it
                    // again with ShowWindow(…, 1).
                    Thread thread = new Thread(new ThreadStart(() => DelayHideWnd(1, wndStyle, () =>
                    {
                        Loom.QueueOnMainThread(() =>
                        {
                            WindowsAPI.ShowWindow(MainWindowHandle, 1);
                            _launcher?.CommandsParser?.SendSetupSuccessMsg();
                            // Play mode here comes from CommandsParser only. LateInitialize
                            // additionally checks LauncherDataHandler when deciding whether to
                            // enter View state.
                            bool isPlayMode = false;
                            if (_launcher != null && _launcher.CommandsParser != null)
                            {
                                if (_launcher.CommandsParser.IsOpenWithPlayMode)
                                {
                                    isPlayMode = true;
                                }
                            }
                            
                            WindowController.Instance.Initialize(MainWindowHandle, isPlayMode, true);
                            // LateInitialize runs from the main-thread queue here, after
                            // WindowController has been initialised with the main window handle.
                            LateInitialize();
                        });
                    })));
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
            else
            {
                // The editor and Android have no window-style step, so module initialisation
                // starts immediately on the calling thread.
                LateInitialize();
            }
        }

        /// <summary>
        /// Runs on a worker thread. It sleeps 20 ms per count (2 gives about 40 ms, 1 about 20 ms),
        /// then writes wndStyle at index -16, hides the window, and invokes the callback on the
        /// same worker thread. Callers therefore wrap their callbacks in Loom.QueueOnMainThread.
        /// </summary>
        private void DelayHideWnd(int frameCount, long wndStyle, Action callback)
        {
            while (frameCount > 0)
            {
                frameCount--;
                Thread.Sleep(20);
            }
            WindowsAPI.SetWindowStyle(MainWindowHandle, -16, wndStyle);
            WindowsAPI.ShowWindow(MainWindowHandle, WindowsAPI.SW_HIDE);
            callback?.Invoke();
        }

        /// <summary>
        /// Brings up the modules in a fixed order, each timed and logged. Steps wrapped in their
        /// own try/catch fail alone. Any other exception jumps to the outer catch and skips every
        /// later step, _lateInitFlag and OnInitComplete. SendInitSuccess at the end runs in either
        /// case.
        /// </summary>
        private void LateInitialize()
        {
            try
            {
                var startTime = Time.realtimeSinceStartup;
                Application.targetFrameRate = 30;
                LogHelper.Log(string.Format("AppManager Initialize time {0}", Time.realtimeSinceStartup));
                OnBeforeInit?.Invoke();

                var backThread = Loom.Current;

                var time = Time.realtimeSinceStartup;
                // Must come first, because the clipboard paste and LO parse steps below read
                // tempDirctory, which is only set here.
                Init_TmpDirectory();
                LogHelper.Log(string.Format(" TmpDir Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_PPTMode();
                LogHelper.Log(string.Format(" PPT State Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_FileModule();
                LogHelper.Log(string.Format(" File Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                gameObject.AddComponent<AssetUnloadHelper>();
                LogHelper.Log(string.Format(" AssetUnloadHelper init time {0} ", Time.realtimeSinceStartup - time));
                
                Register_PhotoWall();

                time = Time.realtimeSinceStartup;
                Init_AutomatorModule();
                LogHelper.Log(string.Format(" Automator Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                // The login-complete event is cleared before Initialize is called with an empty
                // callback. A failure in this step is logged and does not stop the sequence.
                try
                {
                    OnlineResListManager.Instance.LoginCompleteEvent = null;
                    OnlineResListManager.Instance.Initialize(() =>
                    {
                    });
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }

                LogHelper.Log(string.Format(" Res Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                PrivateResourcesManager.Instance.Init();
                LogHelper.Log(string.Format(" PrivateResources Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_ActionModule();
                LogHelper.Log(string.Format(" Action Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_BasicOpModule();
                LogHelper.Log(string.Format(" BasicOperation Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_StatisticsModule();
                LogHelper.Log(string.Format(" Statistic Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_SnapshotModule();
                LogHelper.Log(string.Format(" Snapshot Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_MultiLanguageModule();
                LogHelper.Log(string.Format("MultiLanguage Module init time {0}", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_TransitionEffectModule();
                LogHelper.Log(string.Format("Transition Effect Module init time {0}", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                // ClipboardPaste is given the same temp folder that Init_TmpDirectory created and
                // emptied.
                try
                {
                    ClipboardManager.Instance.Initialize(MainWindowHandle);
                    ClipboardPaste.Instance.TempDirctory = tempDirctory;
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
                LogHelper.Log(string.Format(" Clipboard Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_CefModule();
                LogHelper.Log(string.Format(" CEF Module init time {0} ", Time.realtimeSinceStartup - time));

                // File drag-and-drop is registered only on Windows. OnDealCommandCallback can
                // later release and re-register it.
                if (PlatformUtility.IsWindows)
                {
                    time = Time.realtimeSinceStartup;
                    DragFile.Register();
                    LogHelper.Log(string.Format(" Drag File Module init time {0} ", Time.realtimeSinceStartup - time));
                }

                time = Time.realtimeSinceStartup;
                Init_3DTextModule();
                LogHelper.Log(string.Format(" 3D Text Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_ImageModule();
                LogHelper.Log(string.Format(" Image Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_ImageCutModule();
                LogHelper.Log(string.Format(" ImageCut Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_FormModule();
                LogHelper.Log(string.Format(" Form Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_HyperLinkModule();
                LogHelper.Log(string.Format(" Hyperlink Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_ChartModule();
                LogHelper.Log(string.Format(" 3D Chart init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                ImageFrameHelper.Init();
                LogHelper.Log(string.Format(" Image Frame init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_InputModule();
                LogHelper.Log(string.Format(" Input Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_WndModule();
                LogHelper.Log(string.Format(" Wnd Module init time {0} ", Time.realtimeSinceStartup - time));

                // OnApplicationFreeze is attached to the file picker's pre-open event, and the
                // selection-change handler to the ItemSelection resolved from the Autofac
                // container.
                FilePickerUtility.onPrevFilePicker += this.OnApplicationFreeze;

                Autofac.DependencyInjection.Container.Resolve<ItemSelection>().onSelectedItemsChanged += OnSelectedItemsChange;

                if (PlatformUtility.IsWindows)
                {
                    time = Time.realtimeSinceStartup;
                    Init_CrashModule();
                    LogHelper.Log(string.Format(" Crash Module init time {0} ", Time.realtimeSinceStartup - time));
                }
                time = Time.realtimeSinceStartup;
                Init_SettingModule();
                LogHelper.Log(string.Format(" Setting Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                // The string returned by ToString is discarded. The timing is logged under the
                // Clipboard label a second time.
                ClipboardPasteRule.Instance.ToString();
                LogHelper.Log(string.Format(" Clipboard Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_DisplayTemplateModule();
                LogHelper.Log(string.Format(" DisplayTemplate Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                VideoBgPageManger.Init();
                LogHelper.Log(string.Format(" Video Background Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Autofac.DependencyInjection.Container.Resolve<MediaPlayControl>().Init();
                LogHelper.Log(string.Format(" Video Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_UIModule();
                LogHelper.Log(string.Format(" Main UI init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                PPTRatioController.Instance.Initialize();
                LogHelper.Log(string.Format(" PPT Ratio init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_FocusModule();
                LogHelper.Log(string.Format(" Focus Control init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                CursorManager.Init();
                LogHelper.Log(string.Format(" Cursor System init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Autofac.DependencyInjection.Container.Resolve<EnterAndExitUI>().Init();
                LogHelper.Log(string.Format(" EnterAndExitUI init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_PPTSceneModule();
                LogHelper.Log(string.Format(" PPT Scene Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_LOModule();
                LogHelper.Log(string.Format(" LO Parse Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                ShortcutKeysManager.Instance.Init();
                LogHelper.Log(string.Format(" Shortcut Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                Init_ItemCefModule();
                LogHelper.Log(string.Format(" CEF Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                ModelController.Instance.Initialize();
                LogHelper.Log(string.Format(" ModelController Module init time {0} ", Time.realtimeSinceStartup - time));

                // The mobile module is started only on Windows, and its failure is caught
                // separately.
                if (PlatformUtility.IsWindows)
                {
                    time = Time.realtimeSinceStartup;
                    try
                    {
                        MobileModel.Instance.Init();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex);
                    }
                    LogHelper.Log(string.Format(" Mobile Module init time {0} ", Time.realtimeSinceStartup - time));
                }
                // Commands the parser cached during startup are applied only now, after all the
                // modules they may target have been initialised.
                _launcher.CommandsParser.ApplyCacheCommands();

                time = Time.realtimeSinceStartup;
                try
                {
                    GuideManager.Instance.Start();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                }
                LogHelper.Log(string.Format(" Guide Module init time {0} ", Time.realtimeSinceStartup - time));

                time = Time.realtimeSinceStartup;
                try
                {
                    Autofac.DependencyInjection.Container.Resolve<ParseReportManager>().Init();
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }

                LogHelper.Log(string.Format(" ParseReport Module init time {0} ", Time.realtimeSinceStartup - time));

                // Software start time is recorded against realtimeSinceStartup, and a Run event is
                // sent on every start.
                StatisticEventImpl.Instance.StartSoftWareTime = Time.realtimeSinceStartup;
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.Run]);
                
                // RunUpdate is reported at most once per set flag, because the flag is cleared
                // right after sending.
                if (_forceUpdateFlag)
                {
                    StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.RunUpdate]);
                    _forceUpdateFlag = false;
                }

                // Command callbacks are subscribed only here, so commands processed before this
                // point are not handled by OnDealCommandCallback.
                CommandQueueManager.Instance.OnDealCallback += OnDealCommandCallback;

                if (PlatformUtility.IsAndroid)
                {
                    new GameObject("UnityExchange", new[] { typeof(AndroidReceiver) });
                }

                try
                {
                    // View state is entered only when neither the command parser nor the launcher
                    // data handler reports play mode. Otherwise the code just logs which source
                    // reported it and leaves the state unchanged.
                    if (!_launcher.CommandsParser.IsOpenWithPlayMode && !_launcher.LauncherDataHandler.IsOpenWithPlayMode)
                    {
                        PPTStateManager.Instance.Transite(FSMStateEnum.View);
                    }
                    else
                    {
                        if (_launcher.CommandsParser.IsOpenWithPlayMode)
                        {
                            LogHelper.Log(string.Format("CommandsParser IsOpenWithPlayMode"));
                        }
                        else if (_launcher.LauncherDataHandler.IsOpenWithPlayMode)
                        {
                            LogHelper.Log(string.Format("LauncherDataHandler IsOpenWithPlayMode"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
                _lateInitFlag = true;
                OnInitComplete?.Invoke();

                LogHelper.Log(string.Format("AppManager Initialize total time {0}", Time.realtimeSinceStartup - startTime));
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
            // Outside both try blocks, so the init-success message is sent even when module
            // startup failed.
            SendInitSuccess();
        }

        /// <summary>
        /// Sets the temp folder to roamingDirctory\temp and stores it in three places: the
        /// environment singleton, the public settings, and the tempDirctory field. It creates the
        /// folder if it is missing.
        /// </summary>
        private void Init_TmpDirectory()
        {
            try
            {
                EltaTixEnviroment.Instance.RoamingDirectory = roamingDirctory;

                //这个临时目录固定写到这里应该。
                PublicSettingManager.Instance.TempDirectory = EltaTixEnviroment.Instance.TempDirectory =
                    tempDirctory = Path.Combine(roamingDirctory, "temp");
                if (!Directory.Exists(tempDirctory))
                {
                    Directory.CreateDirectory(tempDirctory);
                }
                // The temp folder is emptied at every start, so nothing left in it from an earlier
                // session survives; the folder itself stays for the modules that cache in it.
                FileIOHelper.DeleteDirectoryContent(tempDirctory, false);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Empties the temp folder, then the 3D model temp folder from public settings when one is
        /// set. A failure is logged, not thrown.
        /// </summary>
        private void Release_TmpDirectory()
        {
            try
            {
                FileIOHelper.DeleteDirectoryContent(tempDirctory);
                if (!string.IsNullOrEmpty(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory))
                {
                    FileIOHelper.DeleteDirectoryContent(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Only Dev builds read ResFactory hosts from the streaming-assets JSON config. NdrHost and
        /// CsHost are dereferenced directly, so a missing key throws. IsNeedCheckUpdate may be
        /// absent, which yields null and disables the update check.
        /// </summary>
        private void Init_RunEnvironment()
        {
            if (RunEnvironment.Instance.BuildType == BuildType.Dev)
            {
                string filePath = Path.Combine(Application.streamingAssetsPath, "ResFactory/ResManagerDevConfig.json");
                JObject jsonObj = JsonHelper.ParseConfig(filePath);
                string ndrHost = jsonObj["NdrHost"].ToString();
                ResFactory.Instance.SetNDRHost(ndrHost);
                string csHost = jsonObj["CsHost"].ToString();
                ResFactory.Instance.SetCsHost(csHost);
                string isCheckUpdate = jsonObj["IsNeedCheckUpdate"]?.ToString();
                // Case-sensitive comparison: only text exactly equal to "true" turns the check on.
                ResFactory.Instance.IsCheckUpdate("true".Equals(isCheckUpdate));
            }
        }

        /// <summary>
        /// Creates the roaming directory if needed, then overwrites AppTempConfig.ini. With handle
        /// 0x1A2B, for example, the content is "[Option]" followed by "mainWnd=6699". With a zero
        /// handle, only the section line is written.
        /// </summary>
        private void Init_AppTempConfig()
        {
            if (!string.IsNullOrEmpty(roamingDirctory))
            {
                if (!Directory.Exists(roamingDirctory))
                {
                    Directory.CreateDirectory(roamingDirctory);
                }
                string saveFile = Path.Combine(roamingDirctory, "AppTempConfig.ini");
                try
                {
                    StringBuilder contentStr = new StringBuilder();
                    contentStr.Append(string.Format("[Option]\r\n"));
                    if (MainWindowHandle != IntPtr.Zero)
                    {
                        contentStr.Append(string.Format("mainWnd={0}\r\n", MainWindowHandle.ToInt32()));
                    }
                    File.WriteAllText(saveFile, contentStr.ToString());
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
            else
            {
                // Nothing is written when roamingDirctory is null or empty, for example when Awake
                // failed before choosing it.
                LogHelper.Log(string.Format("Init_AppTempConfig fail temp directory is empty"));
            }

        }

        /// <summary>
        /// Deletes the INI file written by Init_AppTempConfig if it exists; errors are logged.
        /// </summary>
        private void Release_AppTempConfig()
        {
            string saveFile = Path.Combine(roamingDirctory, "AppTempConfig.ini");
            try
            {
                if (File.Exists(saveFile))
                {
                    File.Delete(saveFile);
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        private void Release_ExternalExeModule()
        {
            try
            {
                ExternalExeModule.Instance.Quit();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Releases a newly constructed MediaEditControl and the MediaPlayControl resolved from the
        /// container, inside a single try.
        /// </summary>
        private void Release_MediaMudle()
        {
            try
            {
                new MediaEditControl().Release();
                Autofac.DependencyInjection.Container.Resolve<MediaPlayControl>().Release();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Unlike its neighbours this has no try/catch, so an exception from the container or from
        /// Release reaches the caller.
        /// </summary>
        private void Release_ImgaeMoudle()
        {
            Autofac.DependencyInjection.Container.Resolve<InsertItemImage>().Release();
        }

        private void Release_ImgaeCutMoudle()
        {
            try
            {
                Autofac.DependencyInjection.Container.Resolve<ImageCutEditController>().Release();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// The template cache directory is the temporary cache on Android and streaming assets
        /// elsewhere. Templates are loaded before the apply and clear handlers are attached.
        /// </summary>
        private void Init_DisplayTemplateModule()
        {
            if (PlatformUtility.IsAndroid)
            {
                DisplayTemplateManager.Instance.SetTemplateCacheDirPath(Application.temporaryCachePath);
            }
            else
            {
                DisplayTemplateManager.Instance.SetTemplateCacheDirPath(Application.streamingAssetsPath);
            }

            DisplayTemplateManager.Instance.LoadTemplate();

            DisplayTemplateManager.Instance.OnTemplateApply += Instance_OnTemplateApply;
            DisplayTemplateManager.Instance.OnTemplateClear += Instance_OnTemplateClear;
        }

        private void Release_DisplayTemplateModule()
        {

        }

        /// <summary>
        /// All three paths sit under streaming assets: the action asset bundle, its directory, and
        /// the Actions thumbnail folder. They are passed to ActionModule together with the main
        /// window handle. A failure is logged and the rest of startup continues.
        /// </summary>
        private void Init_ActionModule()
        {
            try
            {
                string assetPath = $"{ Application.streamingAssetsPath }/ThirdPlugins/ActionComponent/3dppt_action.ab";
                string actionResizeDir = $"{ Application.streamingAssetsPath }/ThirdPlugins/ActionComponent";
                string thumbnailDir = $"{ Application.streamingAssetsPath }/ThirdPlugins/ActionComponent/Actions";

                ActionModule.Instance.Initialize(
                    assetPath,
                    actionResizeDir,
                    thumbnailDir,
                    MainWindowHandle);
                ActionHelper.Init();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        private void Release_ActionModule()
        {
            ActionHelper.Release();
        }

        /// <summary>
        /// The LO parser works in tempDirctory, so it must follow Init_TmpDirectory. Four parse
        /// events are wired to handlers here, and Release_LOModule detaches the same four.
        /// </summary>
        private void Init_LOModule()
        {
            try
            {
                LOParseManager.Instance.Initialize(tempDirctory);
                LOParseManager.Instance.OnParsePagesInsertCompletedEvent += Instance_OnParsePagesInsertCompletedEvent;
                LOParseManager.Instance.OnParseCompletedEvent += Instance_OnParseCompletedEvent;
                LOParseManager.Instance.OnFileBrokenEvent += OnPPTFileBroken;
                LOParseManager.Instance.OnParsePageCompletedEvent += OnParsePageItemsCompleted;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        private void Release_LOModule()
        {
            // DoRelease is passed whether the app runs in the editor. The event handlers are
            // detached after the parser has been released.
            LOParseManager.Instance.DoRelease(Application.isEditor);
            LOParseManager.Instance.OnParsePagesInsertCompletedEvent -= Instance_OnParsePagesInsertCompletedEvent;
            LOParseManager.Instance.OnParseCompletedEvent -= Instance_OnParseCompletedEvent;
            LOParseManager.Instance.OnFileBrokenEvent -= OnPPTFileBroken;
            LOParseManager.Instance.OnParsePageCompletedEvent -= OnParsePageItemsCompleted;
        }
        


        #endregion

    }
}
