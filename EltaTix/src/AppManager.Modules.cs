/*
 * Starts and stops the application's feature subsystems for the AppManager partial class: basic
 * operations, the edit/play state machine, the updater, statistics, snapshots, languages,
 * transitions, the embedded web view, 3D text, images, forms, hyperlinks, charts, crash dumps, UI
 * and files. Each Init_ method wraps its work in try/catch, so an exception is logged and the
 * remaining steps of that one method are skipped. Most Init_ methods subscribe this class's
 * handlers to singleton managers or to services resolved from the dependency container, and the
 * matching Release_ method, where one exists, unsubscribes the same handlers. Init_FileModule
 * creates a blank document only when no .pptx or .3dpx path came from the launcher or the command
 * line and no file is already open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SylaTec;
using CameraManager = SylaTec.CameraManager;
using SylaTec.FSM;
using UnityEngine;
using EffectBackGround;
using ImageBgComponent;
using MultiLanguage;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.Form;
using PriviZo.Form.Events;
using PriviZo.Hyperlink;
using PriviZo.PPTPage;
using PriviZo.PPTSceneModule;
using PriviZo.Snapshot;
using PriviZo.Statistic;
using PriviZo.Update;
using EvvoTix.CefHelper;
using _3DPPT_IMAGE_PLUGIN;
using GalroRo;
using PriviZo.Clipboard;
using Autofac;
using BasicOperation;
using FitInCamera = DynamicSkyComponent.FitInCamera;

namespace EltaTix
{


    /// <summary>
    /// App管理类，实现为Unity主线程逻辑服务
    /// Unity逻辑中 Awake在OnEnable 先执行
    /// </summary>
    public partial class AppManager : MonoBehaviour, IFocusable, IKeyboardResponser, IClipboardResponser
    {
        #region private 方法

        /// <summary>
        /// 初始化基础操作模块
        /// </summary>
        private void Init_BasicOpModule()
        {
            // Steps run in order inside one try. If Initialize throws, the item listener and the
            // gizmo listener are never registered, and the error is only logged.
            try
            {
                BasicOperationModule.Instance.Initialize();
                // The service comes from the shared dependency container. Release_BasicOpModule
                // resolves it again to remove the listener.
                DependencyInjection.Container.Resolve<DealItemBasicOperation>().RegistListener();
                // Registers OnAttachGizmo so that gizmos attached later get this class's
                // pointer-down hook. The same method reference must be passed to
                // RemoveAttachGizmoListener on release.
                OperationManager.Instance.RegisterAttachGizmoListener(OnAttachGizmo);
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        ///  释放基础操作模块
        /// </summary>
        private void Release_BasicOpModule()
        {
            // This method has no try block. If an earlier step throws, the exception reaches the
            // caller and the later removals do not run.
            BasicOperationModule.Instance.Release();
            DependencyInjection.Container.Resolve<DealItemBasicOperation>().RemoveListener();
            OperationManager.Instance.RemoveAttachGizmoListener(OnAttachGizmo);
        }

        /// <summary>
        /// Called with the gizmos being attached. A null list is ignored, and entries with no gizmo
        /// object are skipped. Handlers are searched in every child, including inactive ones,
        /// because the call passes true.
        /// </summary>
        void OnAttachGizmo(List<Gizmo2DControlInfo> gizmos)
        {
            if (gizmos != null)
            {
                for (int i = 0; i < gizmos.Count; i++)
                {
                    if (gizmos[i].gizmoObj != null)
                    {
                        GizmoEventHandler[] gizmoEventHandlers = gizmos[i].gizmoObj.GetComponentsInChildren<GizmoEventHandler>(true);
                        for (int t = 0; t < gizmoEventHandlers.Length; t++)
                        {
                            GizmoEventHandler gizmoEventHandler = gizmoEventHandlers[t];
                            // Removing before adding keeps exactly one copy of the handler when
                            // the same gizmo is attached more than once. Removing a listener that
                            // is not registered has no effect.
                            gizmoEventHandler.onPointerDown.RemoveListener(OnPointerDownGizmoHandler);
                            gizmoEventHandler.onPointerDown.AddListener(OnPointerDownGizmoHandler);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On any pointer press on a gizmo, text input is closed first. Then every selected real
        /// form item loses its cell selection. Other selected items are left untouched.
        /// </summary>
        void OnPointerDownGizmoHandler(UnityEngine.EventSystems.PointerEventData eventData)
        {
            Text3DInputUtility.Instance.DeactivateInput();
            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (selectedItems != null)
            {
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    // Only ItemFormComp instances whose form data reports IsRealItem are cleared.
                    // For example, with two selected forms where only one is real, only that one
                    // is reset.
                    if (selectedItems[i] is ItemFormComp)
                    {
                        ItemFormComp itemFormComp = selectedItems[i] as ItemFormComp;
                        if (itemFormComp.itemDataForm.IsRealItem)
                        {
                            itemFormComp.FormItemDrag.ResetSelectedCellData();
                            FormDisplayManager.Instance.ClearFormSelectBehaviour(itemFormComp);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 初始化PPT模式
        /// </summary>
        private void Init_PPTMode()
        {
            try
            {
                // The state machine gets exactly two states, Edit and Play, keyed by their enum
                // values.
                Dictionary<FSMStateEnum, FSMState> states = new Dictionary<FSMStateEnum, FSMState>()
                {
                    { FSMStateEnum.Edit, new EditState() },
                    { FSMStateEnum.Play, new PlayState() }
                };
                PPTStateManager.Instance.Initialize(states);
                // Both transition events are wired after Initialize. Release_PPTMode removes the
                // same two handlers.
                PPTStateManager.Instance.OnBeforeStateTransition += OnBeforeStateTransition;
                PPTStateManager.Instance.OnStateTransitionChanged += OnStateTransition;
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放PPT模式
        /// </summary>
        private void Release_PPTMode()
        {
            PPTStateManager.Instance.OnBeforeStateTransition -= OnBeforeStateTransition;
            PPTStateManager.Instance.OnStateTransitionChanged -= OnStateTransition;
        }
        /// <summary>
        /// 初始化自动更新
        /// 调用C++ 的dll
        /// </summary>
        private void Init_UpdaterModule()
        {
            // Only Windows runs any of this. On other platforms no SDK is loaded, no callbacks are
            // attached and no update thread starts.
            if (PlatformUtility.IsWindows)
            {
                try
                {
                    string updaterSDKPath = string.Empty;
                    if (Application.isEditor)
                    {
                        // In the editor, Application.dataPath is the Assets folder, so "/../"
                        // points at the project folder and the SDK is expected in its Updater
                        // subfolder. In a built player, dataPath is the game's data folder, so the
                        // SDK is looked for in the folder above it.
                        updaterSDKPath = Path.Combine(Application.dataPath + "/../", "Updater");
                    }
                    else
                    {
                        updaterSDKPath = Application.dataPath + "/../";
                    }
                    // The SDK is loaded only if that folder exists. Otherwise only a log line is
                    // written, and the callback setup below still runs.
                    if (!String.IsNullOrEmpty(updaterSDKPath) && Directory.Exists(updaterSDKPath))
                    {
                        UpdateManager.Instance.LoadUpdateSDK(updaterSDKPath, MainWindowHandle);
                        UpdateManager.Instance.Initialize();
                        // A zero pointer is passed as the command-line argument to ShouldExit.
                        IntPtr lpCmdLine = IntPtr.Zero;
                        bool needExit = UpdateManager.Instance.ShouldExit(lpCmdLine);
                        // When the SDK asks to exit, a built player releases the parse manager and
                        // the clipboard, asks the main window to close, then kills the process. In
                        // the editor nothing is done and setup continues.
                        if (needExit)
                        {
                            //直接退出程序
                            if (!Application.isEditor)
                            {
                                SylaTec.LO.LOParseManager.Instance.DoRelease(true);
                                ClipboardManager.Instance.Release();
                                Process currentProcess = Process.GetCurrentProcess();
                                if (currentProcess != null)
                                {
                                    currentProcess.CloseMainWindow();
                                    // Kill follows CloseMainWindow so that the process ends even
                                    // if the close request is not honoured.
                                    currentProcess.Kill();
                                }
                            }
                        }
                        // Dictionary.Add throws on a key that already exists, so a second run of
                        // this method would throw here and skip the rest of the try block. The UI
                        // language handed to the SDK is the entry stored under key 0.
                        InitUpdateLanguageDic();
                        UpdateManager.Instance.SetOptionW(OptionType.DisplayLanguageUI, UpdateLanguageDic[0]);
                    }
                    else
                    {
                        LogHelper.Log(string.Format("Update sdk not exist"));
                    }

                    // These subscriptions and the statistics request happen even when the SDK
                    // folder was missing.
                    UpdateManager.Instance.OnUpdateProcCallBack += Instance_OnUpdateProcCallBack;
                    UpdateManager.Instance.OnUpdateStatisticsCallBack += Instance_OnUpdateStatisticsCallBack;
                    UpdateManager.Instance.GetStatisticsData();
                    if (!Application.isEditor)
                    {
                        LogHelper.Log("!EltaTixEnviroment.Instance.IsUnityEditor");
                        // Update detection runs off the Unity main thread in built players only.
                        // The editor just logs a test message.
                        Thread thread = new Thread(StaticUpdateThreadMethod);
                        //防止程序不能退出
                        thread.IsBackground = true;
                        thread.Start();
                    }
                    else
                    {
                        LogHelper.Log("Init_UpdaterModule test");
                    }
                }
                catch (System.Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
        }

        /// <summary>
        /// 静态更新线程
        /// </summary>
        void StaticUpdateThreadMethod()
        {
            LogHelper.Log("StaticUpdateThreadMethod begin");
            UpdateManager.Instance.Detect();
            // The flag is set from the worker thread, and only after Detect returns. A reader of
            // the flag therefore sees it only once detection has finished.
            _forceUpdateFlag = true;
        }

        /// <summary>
        /// 初始化各种语言的字符串映射
        /// </summary>
        void InitUpdateLanguageDic()
        {
            // Keys 0 to 2 map to locale codes. Key 0 is the one passed to the updater's
            // display-language option.
            UpdateLanguageDic.Add(0, "zh_CN");
            UpdateLanguageDic.Add(1, "zh_HK");
            UpdateLanguageDic.Add(2, "en_US");
        }
        /// <summary>
        /// 初始化统计模块
        /// </summary>
        private void Init_StatisticsModule()
        {
            LogHelper.Log("Init_StatisticsModule");
            try
            {
                // Whatever is assigned here is always replaced by one of the two branches below.
                // The key depends only on the build type.
                string productKey = "<statistic-product-key-textbook>";
                if (RunEnvironment.Instance.BuildType == BuildType.TextBook)
                {
                    productKey = "<statistic-product-key-textbook>";
                }
                else
                {
                    productKey = "<statistic-product-key>";
                }
                string appCurrentDir = Application.dataPath + "/../";
                string appVersionFile = appCurrentDir + "/YanYiVersion.dat";
                string appVersion = "YanYi";
                // The version string comes from the first line of the version file, and only if
                // the file has at least three lines. A blank first line, a shorter file or no file
                // at all keeps the default "YanYi".
                if (File.Exists(appVersionFile))
                {
                    String[] lines = File.ReadAllLines(appVersionFile);
                    if (lines != null && lines.Length >= 3)
                    {
                        appVersion = string.IsNullOrEmpty(lines[0]) ? "YanYi" : lines[0];
                        LogHelper.Log("appVersion = " + appVersion);
                    }
                }
                string nativeUsageLibrary = string.Empty;
                if (Application.isEditor)
                {
                    // The editor loads the native statistics library from the x64 plugin folder
                    // under Assets. A player uses its Plugins folder instead.
                    nativeUsageLibrary = Path.Combine(Application.dataPath, "Plugins/ThirdPlugins/Statistic/x64");
                }
                else
                {
                    string nativeUsageLibraryFile = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Statistic/CloudServer.ini");
                    string CloudServerFile = Path.Combine(Application.dataPath, "Plugins/CloudServer.ini");
                    // The ini is copied from StreamingAssets into Plugins only when the source
                    // exists and the target does not. An existing target is never overwritten, so
                    // local edits survive restarts.
                    if (File.Exists(nativeUsageLibraryFile) && !File.Exists(CloudServerFile))
                    {
                        File.Copy(nativeUsageLibraryFile, CloudServerFile);
                    }
                    nativeUsageLibrary = Path.Combine(Application.dataPath, "Plugins");
                }
                if (!String.IsNullOrEmpty(nativeUsageLibrary))
                {
                    // The install info must be read before GetInstallInfoValue is called. The
                    // "name" value is then passed to the statistics manager together with the
                    // library path, product key and version.
                    StatisticEventImpl.Instance.ReadInstallInfo();
                    string installName = StatisticEventImpl.Instance.GetInstallInfoValue("name");
                    LogHelper.LogError("installName = " + installName);
                    StatisticManager.Instance.Initialize(nativeUsageLibrary, productKey, appVersion, installName);
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放统计模块
        /// </summary>
        private void Release_StatisticsModule()
        {
            StatisticManager.Instance.DoRelease();
        }
        /// <summary>
        /// 初始化截屏模块
        /// </summary>
        private void Init_SnapshotModule()
        {
            try
            {
                // Only the snapshot-start event is wired. Release_SnapshotModule removes the same
                // handler.
                SnapshotManager.Instance.OnSnapshotStart += OnSnapshotStartEvent;
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        private void OnSnapshotStartEvent(object sender, SnapshotEventArgs e)
        {
            // Acts only when the image scene object exists and is active in the hierarchy, and
            // only when the snapshot target is a GameObject whose name starts with "Page".
            GameObject imageSceneGameObject = ImageScene.Instance.GObject;
            if (imageSceneGameObject != null && imageSceneGameObject.activeInHierarchy)
            {
                if (e.Target is GameObject)
                {
                    string name = (e.Target as GameObject).name;
                    if (name.StartsWith("Page"))
                    {
                        // Strips the four-character "Page" prefix to get the page id. For example,
                        // "Page12" gives "12", which is then looked up in the current file.
                        string id = name.Substring(4, name.Length - 4);
                        PageInstance pageInstance = FileManager.Instance.CurrentFile.GetPageById(id);
                        if (pageInstance != null)
                        {
                            FitInCamera fitInCamera = imageSceneGameObject.GetComponent<FitInCamera>();
                            if (fitInCamera != null)
                            {
                                // The camera pose comes from the page's scene track when there is
                                // one. Otherwise the main camera's current position and rotation
                                // are used.
                                SceneTrack sceneTrack = SceneTrackController.Instance.GetSceneTrackByPage(pageInstance);
                                Vector3 targetPos;
                                Quaternion targetRot;
                                if (sceneTrack != null)
                                {
                                    targetPos = sceneTrack.GetCameraPos();
                                    // Quaternion.Euler takes angles in degrees, so GetCameraRot is
                                    // read as Euler degrees.
                                    targetRot = Quaternion.Euler(sceneTrack.GetCameraRot());
                                }
                                else
                                {
                                    targetPos = CameraManager.MainCamera.gameObject.transform.position;
                                    targetRot = CameraManager.MainCamera.gameObject.transform.rotation;
                                }
                                // Moves the FitInCamera component to that pose on the current
                                // frame, inside the snapshot-start handler.
                                fitInCamera.MoveToPositionOnCurFrame(targetPos, targetRot);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 释放截屏模块
        /// </summary>
        private void Release_SnapshotModule()
        {
            SnapshotManager.Instance.OnSnapshotStart -= OnSnapshotStartEvent;
        }
        /// <summary>
        /// 初始化多语言言模块
        /// </summary>
        private void Init_MultiLanguageModule()
        {
            try
            {
                string resDirctory = Application.streamingAssetsPath + "/ThirdPlugins/Language";
                // On Android, StreamingAssets lives inside the package and is not a folder that
                // Directory.Exists can see. The existence check is therefore skipped there and the
                // path is passed through as is.
                if (Directory.Exists(resDirctory) || PlatformUtility.IsAndroid)
                {
                    MultiLanguageManager.Instance.Initialize(resDirctory);
                }
                else
                {
                    LogHelper.Log(string.Format("MultiLanguage res directory not exsit"));
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// 初始化转场特效模块
        /// </summary>
        private void Init_TransitionEffectModule()
        {
            try
            {
                // Both transition managers are resolved from the container. If the first Init
                // throws, the second is not initialised.
                DependencyInjection.Container.Resolve<CustomTransitionManager>().Init();
                DependencyInjection.Container.Resolve<SmoothEffectManager>().Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// 释放转场特效模块
        /// </summary>
        private void Release_TransitionEffectModule()
        {
            try
            {
                DependencyInjection.Container.Resolve<CustomTransitionManager>().Release();
                DependencyInjection.Container.Resolve<SmoothEffectManager>().Release();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 初始化Cef模块
        /// </summary>
        private void Init_CefModule()
        {
            try
            {
                string dataPath = Application.dataPath;
                // All web-view paths hang off a CefTools folder next to the data folder:
                // CefWebKit/ for the webkit files, CefWebKit/CoursePlayer for the player, and
                // Package for packages.
                string cefToolsPath = dataPath + "/../CefTools";
                string webkitPath = cefToolsPath + "/CefWebKit/";
                string cefPath = webkitPath + "CoursePlayer";
                string pkpath = cefToolsPath + "/Package";
                NdrUtil.SetPackageDir(pkpath);
                // These two flags are set before Init. The plugin manager uninitialises itself on
                // application quit, and in the editor it does not release the window procedure on
                // quit.
                CEF.WebPluginMgr.UninitializeSelf_On_ApplicationQuit = true;
                CEF.WebPluginMgr.DefaultReleaseWindowProcInUnityEditorOnApplicationQuit = false;
                // Needs MainWindowHandle to be valid at this point, because it is passed straight
                // to the plugin manager together with the three paths.
                CEF.WebPluginMgr.Init(MainWindowHandle, webkitPath, cefPath, pkpath, false);
                LogHelper.Log("func:Init_CefModule-path:" + cefPath);
                LogHelper.Log("func:Init_CefModule-pk-path:" + pkpath);
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放Cef模块
        /// </summary>
        private void Release_CefModule()
        {
            CEF.WebPluginMgr.Release();
        }
        /// <summary>
        /// 初始化3DText模块
        /// </summary>
        private void Init_3DTextModule()
        {
            try
            {
                // All Text3DSetting values are static settings applied before the 3D text
                // subsystem is used.
                Text3DSetting.CanSetTagAndLayer = true;
                Text3DSetting.TextLayerName = SylaTec.LayerId.PPTItemName;
                Text3DSetting.WordArtModelPaddingScale = 6.25f; // 155 / 24.8f
                Text3DSetting.WordArtTextureScale = 1.0f;
                Text3DSetting.HightlightZOffset = 0.106f;
                Text3DSetting.UseText3DCursor = false;
                Text3DSetting.InputAutoAdjustBorder = false;
                // TextConvertPath is the delegate the 3D text subsystem uses to resolve its
                // resource paths.
                Text3DSetting.ConvertPath = TextConvertPath;
                Text3DSetting.Depth = 1.8f;
                Text3DSetting.OutlineColor = new Color32(150, 150, 150, 255);
                // Release_3DTextModule removes only this log callback and the render hook. The
                // text background and keyboard listener started below are not undone there.
                Log.Callback += Show3DTextMessage;
                EffectCommon.Instance.InitData();
                EffectCommon.UpdateRender += OnEffectUpdateRender;
                PriviZo.TextBackground.TextBackground.Init(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/TextBackground/textbackground.ab"));
                MonoSingleton<ListenTextKeyboard>.Instance.Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放3DText模块
        /// </summary>
        private void Release_3DTextModule()
        {
            Log.Callback -= Show3DTextMessage;
            EffectCommon.UpdateRender -= OnEffectUpdateRender;
        }
        /// <summary>
        /// 初始化Image模块
        /// </summary>
        private void Init_ImageModule()
        {
            try
            {
                // Image caching goes to the environment's temp directory.
                DependencyInjection.Container.Resolve<ImageModule>().SetCachePath(EltaTixEnviroment.Instance.TempDirectory);
                DependencyInjection.Container.Resolve<InsertItemImage>().Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 初始化Image抠图模块
        /// </summary>
        private void Init_ImageCutModule()
        {
            try
            {
                DependencyInjection.Container.Resolve<ImageCutEditController>().Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 初始化表单模块
        /// </summary>
        private void Init_FormModule()
        {
            try
            {
                // Forms use the selectable layer, while form text uses the same item layer as 3D
                // text.
                FormSetting.FormLayerName = SylaTec.LayerId.SelectableName;
                FormSetting.FormTextLayerName = SylaTec.LayerId.PPTItemName;
                // ConvertFormPath resolves form resource paths. See that method for how relative
                // names are handled.
                FormSetting.OnConvertPath = ConvertFormPath;
                FormEventManager.Instance.SetShowTextInputHandler(EditFormText);
                // Eleven listeners plus the text-input handler are registered here.
                // Release_FormModule clears the handler and removes each listener through the
                // matching Remover method.
                FormEventManager.Instance.AddPointerEnterFormListener(OnPointerEnterForm);
                FormEventManager.Instance.AddPointerExitFormListener(OnPointerExitForm);
                FormEventManager.Instance.AddPointerDownFormListener(OnPointerDownForm);
                FormEventManager.Instance.AddPointerUpFormListener(OnPointerUpForm);
                FormEventManager.Instance.AddBeginDragFormListener(OnBeginDragForm);
                FormEventManager.Instance.AddDragFormListener(OnDragForm);
                FormEventManager.Instance.AddEndDragFormListener(OnEndDragForm);
                FormEventManager.Instance.AddEnableHandleListener(OnEnableMouseEventHandler);
                FormEventManager.Instance.AddClearSelectionListener(OnClearSelection);
                FormEventManager.Instance.AddPickSelectObjectListener(OnPickSelectObject);
                FormEventManager.Instance.AddEnableGizmoListener(OnEnableGizmo);
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// A path that already exists as a file is returned unchanged. Anything else is treated as
        /// relative to StreamingAssets/ThirdPlugins/Form, so "x.png" becomes
        /// ".../ThirdPlugins/Form/x.png". The combined path is returned without checking that it
        /// exists.
        /// </summary>
        string ConvertFormPath(string path)
        {
            if (!File.Exists(path))
            {
                path = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/Form/" + path);
            }
            return path;
        }

        /// <summary>
        /// 释放表单模块
        /// </summary>
        private void Release_FormModule()
        {
            // Passing null detaches the text-input handler that was set in Init_FormModule.
            FormEventManager.Instance.SetShowTextInputHandler(null);
            FormEventManager.Instance.RemoverPointerEnterFormListener(OnPointerEnterForm);
            FormEventManager.Instance.RemoverPointerExitFormListener(OnPointerExitForm);
            FormEventManager.Instance.RemoverPointerDownFormListener(OnPointerDownForm);
            FormEventManager.Instance.RemoverPointerUpFormListener(OnPointerUpForm);
            FormEventManager.Instance.RemoverBeginDragFormListener(OnBeginDragForm);
            FormEventManager.Instance.RemoverDragFormListener(OnDragForm);
            FormEventManager.Instance.RemoverEndDragFormListener(OnEndDragForm);
            FormEventManager.Instance.RemoverEnableHandleListener(OnEnableMouseEventHandler);
            FormEventManager.Instance.RemoverClearSelectionListener(OnClearSelection);
            FormEventManager.Instance.RemoverPickSelectObjectListener(OnPickSelectObject);
            FormEventManager.Instance.RemoverEnableGizmoListener(OnEnableGizmo);
        }
        /// <summary>
        /// 初始化超链接模块
        /// </summary>
        private void Init_HyperLinkModule()
        {
            try
            {
                HyperlinkModule.Instance.Initialize();
                // Subscribed after Initialize. Release_HyperLinkModule only unsubscribes this
                // event and does not undo Initialize.
                HyperlinkModule.Instance.OnGetHyperlinkControllerEvent += Instance_OnGetHyperlinkControllerEvent;
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放超链接模块
        /// </summary>
        private void Release_HyperLinkModule()
        {
            HyperlinkModule.Instance.OnGetHyperlinkControllerEvent -= Instance_OnGetHyperlinkControllerEvent;
        }
        /// <summary>
        /// 初始化图表模块
        /// </summary>
        private void Init_ChartModule()
        {
            try
            {
                // Chart data is loaded before the edit control is initialised. Release_ChartModule
                // releases them in the same order.
                ChartManager.Instance.InitLoadChartData();
                ChartEditControl.Instance.Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放图表模块
        /// </summary>
        private void Release_ChartModule()
        {
            try
            {
                ChartManager.Instance.Release();
                ChartEditControl.Instance.Release();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 初始化Crash模块
        /// </summary>
        private void Init_CrashModule()
        {
            try
            {
                // The dump folder is a Dump subfolder of roamingDirctory. It is set before the
                // crash handler is wired and before CreateCrashFile runs.
                CrashManager.Instance.DumpDirectory = Path.Combine(roamingDirctory, "Dump");
                CrashManager.Instance.OnApplicationCrash += Instance_OnApplicationCrash;
                CrashManager.Instance.CreateCrashFile();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }
        /// <summary>
        /// 释放Crash模块
        /// </summary>
        private void Release_CrashModule()
        {
            CrashManager.Instance.OnApplicationCrash -= Instance_OnApplicationCrash;
        }
        /// <summary>
        /// 初始化UI模块
        /// </summary>
        private void Init_UIModule()
        {
            try
            {
                UIManager.Instance.Init();
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        /// <summary>
        /// 初始化文件模块
        /// </summary>
        private void Init_FileModule()
        {
            try
            {
                // Asset bundles are read from StreamingAssets/ResourceManager. Android uses
                // persistentDataPath instead, because StreamingAssets is not a plain folder there.
                string assetBundlesDir = Application.streamingAssetsPath + @"//ResourceManager";
                if (PlatformUtility.IsAndroid)
                {
                    assetBundlesDir = Application.persistentDataPath + @"//ResourceManager";
                }
                FileManager.Instance.Initialize(assetBundlesDir);

                // Wires the open-ignore feedback event and the file, page and item lifecycle
                // events to this class's handlers.
                OpenFile.OpenFileIgnoreFeedback += OpenFile_OpenFileIgnoreFeedback;
                FileManager.Instance.OnFileAdd += Instance_OnFileAdd;
                FileManager.Instance.OnFileCreateStart += Instance_OnFileCreateStart;
                FileManager.Instance.OnFileCreateCompeleted += Instance_OnFileCreateCompeleted;
                FileManager.Instance.OnFileOpenStart += Instance_OnFileOpenStart;
                FileManager.Instance.OnFileOpenProgressChanged += Instance_OnFileOpenProgressChanged;
                FileManager.Instance.OnFileOpenCompeleted += Instance_OnFileOpenCompeleted;
                FileManager.Instance.OnFileOpenCancel += Instance_OnFileOpenCancel;
                FileManager.Instance.OnFileSaveStart += Instance_OnFileSaveStart;
                FileManager.Instance.OnFileSaveProgressChanged += Instance_OnFileSaveProgressChanged;
                FileManager.Instance.OnFileSaveCompeleted += Instance_OnFileSaveCompeleted;
                FileManager.Instance.OnFileCloseStart += Instance_OnFileCloseStart;
                FileManager.Instance.OnFileCloseProgressChanged += Instance_OnFileCloseProgressChanged;
                FileManager.Instance.OnFileCloseCompeleted += Instance_OnFileCloseCompeleted;
                FileManager.Instance.OnFileSwitchStart += Instance_OnFileSwitchStart;
                FileManager.Instance.OnFileSwitchCompeleted += Instance_OnFileSwitchCompeleted;

                FileManager.Instance.OnPageRemoved += Instance_OnPageRemoved;
                FileManager.Instance.OnSwitchPageStart += Instance_OnSwitchPageStart;
                FileManager.Instance.OnSwitchPage += Instance_OnSwitchPage;
                FileManager.Instance.OnPageCreated += Instance_OnPageCreated;
                FileManager.Instance.OnItemRemoved += Instance_OnItemRemoved;

                FileManager.Instance.OnItemCreated += Instance_OnItemCreated;
                FileManager.Instance.LoadSceneEventHandler += OnLoadSceneFromFile;

                //判断是否打开文件，不是加载模板文件
                var isOpenNewFile = true;
                // Starts empty. It stays empty when neither the command line nor the launcher
                // supplies a path.
                string filePath = "";

                // A command-line path is taken first. A non-empty launcher path replaces it, so
                // the launcher wins when both are present.
                if (_launcher?.CommandsParser?.CommandParam.filePath != null)
                {
                    filePath = _launcher?.CommandsParser?.CommandParam.filePath;
                }

                string launcherFilePath = _launcher?.LauncherDataHandler?.launcherMsg.filepath;
                if (!string.IsNullOrEmpty(launcherFilePath))
                {
                    filePath = launcherFilePath;
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    
                    // Path.GetExtension returns an empty string for a name with no extension, so
                    // the Equals call below has a value to test. Only .pptx or .3dpx, in any
                    // letter case, stop a blank file from being created. A path such as "a.txt"
                    // still gets a new blank file.
                    string extension = Path.GetExtension(filePath);
                    if (".pptx".Equals(extension, StringComparison.OrdinalIgnoreCase))
                    {
                        isOpenNewFile = false;
                    }
                    else if (extension.Equals(".3dpx", StringComparison.OrdinalIgnoreCase))
                    {
                        isOpenNewFile = false;
                    }
                    
                }

                // A blank document is created only if isOpenNewFile is still true and no file is
                // open yet. The new file is kept in fileDefault.
                if (isOpenNewFile && FileManager.Instance.CurrentFile == null)
                {
                    FileManager.Instance.Create(true);
                    fileDefault = FileManager.Instance.CurrentFile;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
        }

        #endregion
    }
}
