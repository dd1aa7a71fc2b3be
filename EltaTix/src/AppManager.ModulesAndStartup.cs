/*
 * Starts up and tears down the application controller: each subsystem gets an Init_ or Register_
 * method that subscribes handlers and initializes singletons, and a matching Release_ method that
 * removes the same handlers. Startup begins in a static hook that runs before the first scene
 * loads. It sets up logging, parses the command line, finds and styles the main window, and ends
 * this process if another copy of the app is already running. Window messages with copy data are
 * routed to handlers by user ID. A launcher message then shows the window and triggers late
 * initialization. Shutdown runs DoRelease either on quit or one frame after Release hides the
 * window.
 */
using System;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;
using System.Collections;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using _3DPPT_IMAGE;
using AssimpTriLib;
using UnityAsyncAwaitUtil;
using BasicOperation;
using Crosstales.FB;
using FlyingText3D;
using ImageBgComponent;
using LordeMex;
using Debug = System.Diagnostics.Debug;
using GalroRo;
using EltaTix;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using EvvoTix;
using PriviZo.PPTFile;
using PriviZo.InputEvent;
using PriviZo.DataProvider;
using Boo.Lang;

using PriviZo.PPTPage;
using Tomato;
using TriLib;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using DrewCarlson.SkiaSharp.UnityExtensions;
using DrewCarlson.SkiaSharp.UnityExtensions.Shared;
using GifPlugin;
using PhotoWallAnimStyle;
using HTTPClient;

namespace EltaTix
{
    public partial class AppManager : MonoBehaviour, IFocusable, IKeyboardResponser, IClipboardResponser
    {
        #region PPTFileModule
        private void Release_FileModule()
        {
            float time = Time.realtimeSinceStartup;
            // Closes files from the last index down to 0, so the indices still to visit stay valid
            // if CloseFile removes the file from the manager's list.
            for (int i = FileManager.Instance.FileCount - 1; i >= 0; i--)
            {
                FileInstance fileInstance = FileManager.Instance.GetFile(i);
                FileManager.Instance.CloseFile(fileInstance);
            }
            // The per-file records and caches are cleared only after every file is closed, so
            // closing a file still sees its records.
            FileOperationRecord.Instance.Clear();
            FileOpeningCache.Instance.Clear();
            FileSceneRecord.Instance.Clear();
            PPTFileRecord.Instance.Clear();
            // Logs how many seconds closing the files took; time is then reset so the next log
            // measures only FileManager.Release.
            LogHelper.Log($"FileModule close files {Time.realtimeSinceStartup - time}");
            // Every FileManager event subscribed elsewhere in AppManager is removed before
            // Release, so no AppManager handler fires while the manager tears itself down.
            OpenFile.OpenFileIgnoreFeedback -= OpenFile_OpenFileIgnoreFeedback;
            FileManager.Instance.OnFileAdd -= Instance_OnFileAdd;
            FileManager.Instance.OnFileCreateStart -= Instance_OnFileCreateStart;
            FileManager.Instance.OnFileCreateCompeleted -= Instance_OnFileCreateCompeleted;
            FileManager.Instance.OnFileOpenStart -= Instance_OnFileOpenStart;
            FileManager.Instance.OnFileOpenProgressChanged -= Instance_OnFileOpenProgressChanged;
            FileManager.Instance.OnFileOpenCompeleted -= Instance_OnFileOpenCompeleted;
            FileManager.Instance.OnFileOpenCancel -= Instance_OnFileOpenCancel;
            FileManager.Instance.OnFileSaveStart -= Instance_OnFileSaveStart;
            FileManager.Instance.OnFileSaveProgressChanged -= Instance_OnFileSaveProgressChanged;
            FileManager.Instance.OnFileSaveCompeleted -= Instance_OnFileSaveCompeleted;
            FileManager.Instance.OnFileCloseStart -= Instance_OnFileCloseStart;
            FileManager.Instance.OnFileCloseProgressChanged -= Instance_OnFileCloseProgressChanged;
            FileManager.Instance.OnFileCloseCompeleted -= Instance_OnFileCloseCompeleted;
            FileManager.Instance.OnFileSwitchStart -= Instance_OnFileSwitchStart;
            FileManager.Instance.OnFileSwitchCompeleted -= Instance_OnFileSwitchCompeleted;
            FileManager.Instance.OnPageRemoved -= Instance_OnPageRemoved;
            FileManager.Instance.OnSwitchPageStart -= Instance_OnSwitchPageStart;
            FileManager.Instance.OnSwitchPage -= Instance_OnSwitchPage;
            FileManager.Instance.OnPageCreated -= Instance_OnPageCreated;
            FileManager.Instance.OnItemRemoved -= Instance_OnItemRemoved;
            FileManager.Instance.OnItemCreated -= Instance_OnItemCreated;
            FileManager.Instance.LoadSceneEventHandler -= OnLoadSceneFromFile;
            time = Time.realtimeSinceStartup;
            FileManager.Instance.Release();
            LogHelper.Log($"FileModule release {Time.realtimeSinceStartup - time}");
        }
        #endregion PPTFileModule

        #region FocusModule
        private void Init_FocusModule()
        {
            try
            {
                // Makes this AppManager both the main focus and the current focus, so keyboard and
                // clipboard input reach it through IKeyboardResponser and IClipboardResponser.
                FocusControl.Instance.SetMainFocus(this);
                FocusControl.Instance.SetFocus(this);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
        #endregion FocusModule

        #region PhotoWallModule
        private void Register_PhotoWall()
        {
            try
            {
                // Setting the delegate to null first drops every earlier subscriber, so repeated
                // registration leaves exactly one OnPhotoWallRender handler.
                PWAnimCommon.UpdateRender = null;
                PWAnimCommon.UpdateRender += OnPhotoWallRender;
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_PhotoWall()
        {
            // Removes only this handler; other subscribers added to PWAnimCommon.UpdateRender
            // after registration stay attached.
            PWAnimCommon.UpdateRender -= OnPhotoWallRender;
        }
        #endregion PhotoWallModule

        #region DataCollConfig
        private void Init_AutomatorModule()
        {
            try
            {
                AutomatorManager.Instance.Initialize();
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
        #endregion DataCollConfig

        #region PPTSceneModule
        private void Init_PPTSceneModule()
        {
            try
            {
                // The image scene is bound to the native main window handle, so this needs
                // MainWindowHandle to be found by the static startup steps first.
                ImageScene.Instance.Initialize(MainWindowHandle);
                TextureTaskManager.Instance.Initialize(10);
                CameraController.Instance.Initialize();
                // The load events are hooked before PPTSceneController.Initialize runs, so
                // load-start and load-completed events raised during initialization still reach
                // these handlers.
                PPTSceneController.Instance.OnSceneLoadStart += OnSceneLoadStart;
                PPTSceneController.Instance.OnSceneLoadCompleted += OnPPTSceneLoadCompleted;
                // ScenePreviewDataManager is subscribed directly to the completed event, next to
                // AppManager's own handler, so both see every completed scene load.
                PPTSceneController.Instance.OnSceneLoadCompleted += ScenePreviewDataManager.Instance.OnSceneLoadCompletedEvent;
                SceneTrackController.Instance.OnPageTrackChanged += Instance_OnPageTrackChanged;
                // The preview data and theme managers read from the read-only StreamingAssets
                // Config folder.
                ScenePreviewDataManager.Instance.Init(Path.Combine(Application.streamingAssetsPath, "Config"));
                ThemeManager.Instance.Init(Path.Combine(Application.streamingAssetsPath, "Config"));
                // The scene controller gets a writable Config folder under the roaming directory,
                // the bundled scene folder under StreamingAssets, and OnPPTSceneCreated as a
                // callback.
                PPTSceneController.Instance.Initialize(Path.Combine(RoamingDirctory, "Config"),
                    Path.Combine(Application.streamingAssetsPath, "Config/Scenes"),
                    OnPPTSceneCreated);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_PPTSceneModule()
        {
            try
            {
                // Any step that throws skips every step after it in this block; the exception is
                // only logged, so later handlers may stay subscribed.
                ImageScene.Instance.Release();
                TextureTaskManager.Instance.Release();
                CameraController.Instance.Release();
                PPTSceneController.Instance.OnSceneLoadStart -= OnSceneLoadStart;
                PPTSceneController.Instance.OnSceneLoadCompleted -= OnPPTSceneLoadCompleted;
                PPTSceneController.Instance.OnSceneLoadCompleted -= ScenePreviewDataManager.Instance.OnSceneLoadCompletedEvent;
                SceneTrackController.Instance.OnPageTrackChanged -= Instance_OnPageTrackChanged;
                ScenePreviewDataManager.Instance.Release();
                ThemeManager.Instance.Release();
                PPTSceneController.Instance.Release();
                // Track data is cleared after the controllers are released and their events are
                // unhooked.
                SceneTrackController.Instance.Clear();
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
        #endregion PPTSceneModule

        #region WindowModule
        private void Init_WndModule()
        {
            try
            {
                // Termination and cursor-change callbacks come from WindowController;
                // Release_WndModule removes exactly these two.
                WindowController.Instance.RegisterAppClosedEvent(OnTerminateCloseApplication);
                WindowController.Instance.RegisterWndCursorChangedEvent(OnWinWindowCursurChange);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_WndModule()
        {
            WindowController.Instance.RemoveAppClosedEvent(OnTerminateCloseApplication);
            WindowController.Instance.RemoveWndCursorChangedEvent(OnWinWindowCursurChange);
        }

        private void Init_WndProc(IntPtr hwnd)
        {
            try
            {
                // Each copy-data handler is keyed by an ExUserID. Check_AppInstance sends ID 2004
                // to an already running instance, which lands here. The payload is not read: the
                // handler only calls OnLauncherListen to show the window and run late
                // initialization.
                var openWndFileProc = new WndCopyDataFileOpenHandler();
                openWndFileProc.ExUserID = 2004;
                openWndFileProc.RegisterCopyDataEvent((int id, object val) =>
                {
                    OnLauncherListen(string.Empty);
                });
                var launcherListenProc = new WndCopyDataLauncherHandler();
                launcherListenProc.ExUserID = 2001;
                // Launcher messages go to _launcher; when no launcher exists the null-conditional
                // drops them.
                launcherListenProc.RegisterCopyDataEvent((int id, object val) =>
                {
                    _launcher?.HandleData((COPYDATASTRUCT)val);
                });
                var defaultProc = new WndCopyDataDefaultHandler();
                defaultProc.ExUserID = 1000;
                // Messages with ID 1000 are forwarded to any OnWinProc subscribers as the raw
                // COPYDATASTRUCT.
                defaultProc.RegisterCopyDataEvent((int id, object val) =>
                {
                    OnWinProc?.Invoke((COPYDATASTRUCT)val);
                });
                WndProcController.Instance.AddCopyDataHandler(openWndFileProc);
                WndProcController.Instance.AddCopyDataHandler(launcherListenProc);
                WndProcController.Instance.AddCopyDataHandler(defaultProc);
                // The window hook is installed only after all three handlers are added, so no
                // copy-data message arrives before a handler exists for it.
                WinMsgHandler.Init(hwnd);
                // Raw window messages, minimize and restore are routed through WndProcController's
                // static entry points.
                WinMsgHandler.RegisterWinProcHandle(WndProcController.OnWinProc);

                WinMsgHandler.RegisterWindMiniSizeHandle(WndProcController.OnWinMiniSizeProc);

                WinMsgHandler.RegisterWindRestoreHandle(WndProcController.OnWinRestroreProc);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_WndProc()
        {
            try
            {
                // The controller's handlers are released before the window hook is removed.
                WndProcController.Instance.Release();
                WinMsgHandler.release();
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
        #endregion WindowModule

        #region LanguageModule
        private void Init_SettingModule()
        {
            try
            {
                // Handlers are attached before LoadConfig, so the load-completed event raised by
                // loading is received.
                PublicSettingManager.Instance.OnApplyProcessEvent += Instance_OnApplyProcessEvent;
                PublicSettingManager.Instance.OnLoadCompletedEvent += Instance_OnLoadCompletedEvent;
                PublicSettingManager.Instance.LoadConfig();
                // On first run no temp folder is set: one named NDTemp is created under the
                // Android temporary cache or under the disk path returned by
                // GetMaxHardDiskFreeSpace, and it is saved at once.
                if (string.IsNullOrEmpty(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory))
                {
                    if (PlatformUtility.IsAndroid)
                    {
                        PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory =
                            Path.Combine(Application.temporaryCachePath, "NDTemp");
                    }
                    else
                    {
                        PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory =
                        Path.Combine(ApplicationEnviromentHelper.GetMaxHardDiskFreeSpace(), "NDTemp");
                    }
                    PublicSettingManager.Instance.SaveConfigToFile();
                }
                else
                {
                    // On later runs the saved temp folder already exists, and its contents from
                    // the previous session are deleted at startup.
                    FileIOHelper.DeleteDirectoryContent(PublicSettingManager.Instance.PublicSettingModel.temp3DModelDirectory, true);
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_SettingModule()
        {
            PublicSettingManager.Instance.OnApplyProcessEvent -= Instance_OnApplyProcessEvent;
            PublicSettingManager.Instance.OnLoadCompletedEvent -= Instance_OnLoadCompletedEvent;
        }
        #endregion LanguageModule

        #region InputModule
        private void Init_InputModule()
        {
            try
            {
                // Five mouse listeners are registered. Release_InputModule must remove the same
                // event, key and handler triples, or the handlers stay registered with
                // MouseManager.
                MouseManager.Instance.AddMouseEventListener(EMouseEvent.DOWN, EMouseKey.LEFT, OnMouseLeftClickDown);
                MouseManager.Instance.AddMouseEventListener(EMouseEvent.UP, EMouseKey.LEFT, OnMouseLeftClickUp);
                MouseManager.Instance.AddMouseEventListener(EMouseEvent.UP, EMouseKey.RIGHT, OnMouseRightClickUp);
                MouseManager.Instance.AddMouseEventListener(EMouseEvent.DCLICK, EMouseKey.LEFT, OnMouseDoubleClick);
                MouseManager.Instance.AddMouseEventListener(EMouseEvent.MIDDLECLICK, EMouseKey.MIDDLE, OnGeneralMouseEventListener);
                KeyboardInputControl.Instance.AddResponseKeyboardTarget(GeneralKeyboardEventListener);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_InputModule()
        {
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.DOWN, EMouseKey.LEFT, OnMouseLeftClickDown);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.UP, EMouseKey.LEFT, OnMouseLeftClickUp);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.UP, EMouseKey.RIGHT, OnMouseRightClickUp);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.DCLICK, EMouseKey.LEFT, OnMouseDoubleClick);
            MouseManager.Instance.RemoveMouseEventListener(EMouseEvent.MIDDLECLICK, EMouseKey.MIDDLE, OnGeneralMouseEventListener);
            KeyboardInputControl.Instance.RemoveResponseKeyboardTarget(GeneralKeyboardEventListener);
        }
        #endregion InputModule

        #region LogModule
        /// <summary>
        /// This is static because OnApplicationStart calls it before any AppManager instance
        /// exists.
        /// </summary>
        private static void Init_LogModule()
        {
            try
            {
                string directoryName = string.Empty;
                if (Application.isEditor)
                {
                    // Editor runs log under a separate folder, named after the product with Editor
                    // appended, so their logs are kept apart from installed builds under
                    // ApplicationData.
                    directoryName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName + "Editor");
                }
                else
                {
                    directoryName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.productName);
                }
                string logPath = Path.Combine(directoryName, "Log");
                // The execution path is the folder one level above the Data folder, which is where
                // a standalone build's executable sits.
                string executionPath = Application.dataPath + "/../";
                LogHelper.Initialize(executionPath, logPath, 5);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
        #endregion LogModule

        #region VoiceCtrlModule
        private void Init_VoiceModule()
        {
            try
            {
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_VoiceModule()
        {
            // Stops voice control statically; it does not depend on anything Init_VoiceModule set
            // up.
            VoiceControlManager.StopControl();
        }
        #endregion VoiceCtrlModule

        #region ItemCefModule
        private void Init_ItemCefModule()
        {
            try
            {
                ItemCefModuleEvent.OnICLoadedEvent.AddListener(OnItemCefLoaded);
                ItemCefModuleEvent.OnICWordCardLoadedEvent.AddListener(OnItemCefWordCardLoaded);
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void Release_ItemCefModule()
        {
            ItemCefModuleEvent.OnICLoadedEvent.RemoveListener(OnItemCefLoaded);
            ItemCefModuleEvent.OnICWordCardLoadedEvent.RemoveListener(OnItemCefWordCardLoaded);
        }

        private void OnItemCefLoaded(ItemCefWeb itemCefWeb)
        {
            try
            {
                // The try block covers only queuing. The page lookup and snapshot run later on the
                // main thread, and exceptions there are not caught by this catch.
                Loom.QueueOnMainThread(() =>
                {
                    PageInstance page = FileManager.Instance.GetPage(itemCefWeb);

                    SnapshotHelper.SnapshotPage(page);
                });
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }

        private void OnItemCefWordCardLoaded(ItemCefWordCard itemCefWeb)
        {
            try
            {
                // Same main-thread snapshot path as OnItemCefLoaded, for a loaded word card.
                Loom.QueueOnMainThread(() =>
                {
                    PageInstance page = FileManager.Instance.GetPage(itemCefWeb);

                    SnapshotHelper.SnapshotPage(page);
                });
            }
            catch (Exception e)
            {
                LogHelper.LogError(e);
            }
        }
        #endregion ItemCefModule


        /// <summary>
        /// Static, because both the copy-data handler and launcher code call it. It does nothing
        /// until a main window handle has been found.
        /// </summary>
        private static void OnLauncherListen(string msg)
        {
            if (MainWindowHandle != IntPtr.Zero)
            {
                // The hidden startup window is shown again here; Init_WndStyle hid it or made it
                // transparent.
                if (PlatformUtility.IsWindows) WindowsAPI.ShowWindow(MainWindowHandle, 1);

                // While _lateInitFlag is false, WindowController is initialized once, either in
                // play mode or, on Windows only, in non-play mode. The launcher is then told that
                // setup succeeded, and LateInitialize runs. After that, later calls only show the
                // window.
                if (!_lateInitFlag)
                {
                    // Without a launcher, the window is initialized in the non-play mode.
                    if (_launcher?.LauncherDataHandler?.IsOpenWithPlayMode == true)
                    {
                        WindowController.Instance.Initialize(MainWindowHandle, true, true);
                    }
                    else
                    {
                        if (PlatformUtility.IsWindows) WindowController.Instance.Initialize(MainWindowHandle, false, true);
                    }
                    _launcher?.CommandsParser?.SendSetupSuccessMsg();
                    Instance.LateInitialize();
                }
            }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void OnApplicationStart()
        {
            // Runs once, before the first scene loads and before any AppManager Awake, so
            // everything here is static.
            LogHelper.Log($"Application Start {Time.realtimeSinceStartup}");
            // Sets Loom's concurrency limit and reads Loom.Current, so the dispatcher exists
            // before any code queues work to the main thread.
            Loom.ConcurrentActionCount = 5;
            Loom _ = Loom.Current;
            float time = Time.realtimeSinceStartup;
            //日志模块
            Init_LogModule();
            LogHelper.Log($"Init Log Module Time {Time.realtimeSinceStartup - time}");

            time = Time.realtimeSinceStartup;
            // The command line is parsed before the window steps, because those steps read
            // _launcher and its command hwnd.
            Parse_Command();
            LogHelper.Log($"Parse Command Time {Time.realtimeSinceStartup - time}");

            time = Time.realtimeSinceStartup;
            //窗口
            if (PlatformUtility.IsWindows)
            {
                Find_WndHandler();
            }
            LogHelper.Log($"Find Wmd Time {Time.realtimeSinceStartup - time}");

            time = Time.realtimeSinceStartup;
            if (!Application.isEditor && !PlatformUtility.IsAndroid)
            {
                // The window is styled only in standalone non-Android builds, and only after its
                // handle is known.
                Init_WndStyle(MainWindowHandle);
            }
            LogHelper.Log($"Init Wmd Style {Time.realtimeSinceStartup - time}");

            time = Time.realtimeSinceStartup;
            if (PlatformUtility.IsWindows)
            {
                // On Windows this may end this process when another instance is already running,
                // so nothing after it runs in that case.
                Check_AppInstance();
            }
            LogHelper.Log($"Application Check Instance time {Time.realtimeSinceStartup - time}");
            WinMsgHandler.SetAppUserModeId("ND.YanYi");
            // The elapsed time logged here counts only from the instance check, not from the start
            // of the whole method.
            LogHelper.Log($"Application Start end {Time.realtimeSinceStartup - time}");
        }

        private static void Init_WndStyle(IntPtr hwnd)
        {
            // The three branches: with no handle or in the Windows editor, nothing changes. With a
            // launcher that passed no hwnd, the window becomes transparent. Otherwise, with no
            // launcher or with a launcher hwnd, the window is hidden and moved to a 1x1 rect at
            // -1,-1 until OnLauncherListen shows it.
            if (hwnd == IntPtr.Zero || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return;
            }
            else if (_launcher != null && _launcher.CommandsParser.CommandParam.hwnd == IntPtr.Zero)
            {
                LogHelper.Log($"## Uni Output ## module: 3DPPTEditor cls:AppManager func:Init_WndStyle info: Set Wnd Transparency {hwnd}");
                WindowsAPI.SetWndTransparency(hwnd, 0, true);
            }
            else
            {

                LogHelper.Log($"## Uni Output ## module: 3DPPTEditor cls:AppManager func:Init_WndStyle info: Hide Wnd {hwnd}");
                WindowsAPI.ShowWindow(hwnd, WindowsAPI.SW_HIDE);
                WindowsAPI.MoveWindow(hwnd, -1, -1, 1, 1, false);
            }
        }

        private static void Find_WndHandler()
        {
            int processId = Process.GetCurrentProcess().Id;
            // A launcher-supplied hwnd is passed as a hint, or IntPtr.Zero when there is none.
            IntPtr mainWindowHandle = _launcher?.CommandsParser.CommandParam.hwnd ?? IntPtr.Zero;
            WindowsAPI.FindWindowHandler(Application.productName, processId, mainWindowHandle, (code, hwnd) =>
            {
                // The result code is ignored; if the callback never runs, MainWindowHandle keeps
                // its previous value.
                MainWindowHandle = hwnd;
            });
        }

        private static void Check_AppInstance()
        {
            // Looks up a process by product name; a non-null result means an instance is treated
            // as already running.
            Process exsitProcess = ProcessHelper.GetFirstProcess(Application.productName);
            if (exsitProcess != null)
            {
                try
                {
                    string[] commandParametersArray = Environment.GetCommandLineArgs();
                    // GetCommandLineArgs includes the program path, so the array is normally
                    // non-empty and the forwarding branch normally runs.
                    if (commandParametersArray != null && commandParametersArray.Length > 0)
                    {

                        WindowsAPI.FindWindowHandler(Application.productName, exsitProcess.Id, IntPtr.Zero, (code, hwnd) =>
                        {
                            // Stores the existing instance's window in a static field so it can be
                            // used after the callback returns.
                            intptrExistProcess = hwnd;
                        });
                        LogHelper.Log(
                            $"Application start SendArgsToApplication exsitProcess id is {exsitProcess.Id}, handler is {intptrExistProcess}");
                        bool visible = WindowsAPI.IsWindowVisible(intptrExistProcess);
                        // 当窗口隐藏时,发送指令数据
                        if (!visible)
                        {
                            string jsonDatas =
                               JsonHelper.PackArray2Json(commandParametersArray, "args");
                            WindowsAPI.SendCopyDataMsg(intptrExistProcess, 2004, jsonDatas);
                            WindowsAPI.ShowWindow(intptrExistProcess, 5);
                        }
                    }
                    // This process closes and kills itself whether or not arguments were
                    // forwarded; an exception before this point leaves it running.
                    Process curProcess = Process.GetCurrentProcess();
                    curProcess.CloseMainWindow();
                    curProcess.Kill();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e);
                }
            }
        }

        /// <summary>
        /// Unity calls this on quit. The mutex and temporary config are released before DoRelease
        /// tears down the modules.
        /// </summary>
        private void OnApplicationQuit()
        {
            PPTMutex.Close();
            Release_AppTempConfig();
            DoRelease();
        }

        public void Release()
        {
            // Standalone non-Android builds hide the window at once, so the user does not see the
            // teardown.
            if (!Application.isEditor && !PlatformUtility.IsAndroid)
            {
                WindowsAPI.ShowWindow(MainWindowHandle, WindowsAPI.SW_HIDE);
            }
            // DoRelease is deferred to the LateRelease coroutine instead of being called inside
            // this call.
            Task.CreateTask(LateRelease(), true);
        }

        private IEnumerator LateRelease()
        {
            // yield return null resumes on the next frame, so DoRelease runs after the frame in
            // which Release was called.
            yield return null;
            DoRelease();
        }
    }
}
