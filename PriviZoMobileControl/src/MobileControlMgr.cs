/*
 * Acts as a single shared entry point that a host uses to set up mobile remote control of a
 * presentation window and then push slide, brush and file-transfer state to it. Init creates the
 * config and receive-file folders, makes sure a per-user machine key exists in the registry, and,
 * while no login data is held, starts an asynchronous login whose success callback finishes the
 * setup that Init would otherwise do directly. Most other methods update a cached
 * presentation-info object, or build a brush or transfer payload, and hand it to
 * MobileSdkMgr.Instance.SetParamJson, returning its bool. Page and play-state calls reuse the
 * window handle stored by Init, and UnInit drops the login data and the cached info.
 */
using UnityEngine;
using UnityEngine.Events;
using System.IO;
using PriviZo.Network;
using PriviZo.Network.Login;
using BestHTTP;
namespace PriviZo.MobileControl
{
    /// <summary>
    /// Instances come only through Instance, so every caller shares one login state, window handle
    /// and cached presentation info.
    /// </summary>
    public class MobileControlMgr
    {
        private static MobileControlMgr _instance;
        private static readonly object locker = new object();

        /// <summary>
        /// Null until OnLoginSuccess runs. Init checks it to decide between starting a login and
        /// initializing the SDK directly, and UnInit clears it so the next Init logs in again.
        /// </summary>
        private LoginData _loginData;
        /// <summary>
        /// Stored by Init. It is converted with ToInt32 for the window info and passed unchanged to
        /// the page and play-state calls.
        /// </summary>
        private System.IntPtr _hPresWnd;
        /// <summary>
        /// Backing field for the PPTInfoObject property. When it is null, the next read of the
        /// property builds the default info again.
        /// </summary>
        private PPTInfoObject _pptInfoObject;

        public static MobileControlMgr Instance
        {
            get
            {
                // The first null check runs without the lock so that ordinary reads don't pay for
                // locking. The second check, inside the lock, stops two threads that both saw null
                // from each creating an instance.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new MobileControlMgr();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Being private, the constructor leaves Instance as the only way to get an object.
        /// </summary>
        private MobileControlMgr() { }

        /// <summary>
        /// SDK初始化函数
        /// </summary>
        /// <param name="hPresWnd">编辑窗口主句柄</param>
        /// <param name="configPath">配置文件路径，如果值为空的话使用应用数据目录</param>
        public void Init(System.IntPtr hPresWnd, string configPath)
        {
            LogHelper.Log("MobileControlMgr InitSDk", LogHelper.LogType.INFO);
            // A null or empty path falls back to Unity's Application.dataPath, and both working
            // folders are then created under whichever base was chosen.
            if (string.IsNullOrEmpty(configPath))
            {
                configPath = Application.dataPath; // get application data path
            }
            RunEnvir.ConfigCachePath = Path.Combine(configPath, "MobileConfig");
            RunEnvir.ReceFilePath = Path.Combine(configPath, "MobileReceFile");

            if (!Directory.Exists(RunEnvir.ConfigCachePath)) Directory.CreateDirectory(RunEnvir.ConfigCachePath);
            if (!Directory.Exists(RunEnvir.ReceFilePath)) Directory.CreateDirectory(RunEnvir.ReceFilePath);

            // Init deletes the Cache folder under the receive folder recursively, together with
            // its contents, so thumbnails from an earlier run are not kept. The folder itself is
            // not recreated here.
            string thumbCachePath = Path.Combine(RunEnvir.ReceFilePath, "Cache");
            if (Directory.Exists(thumbCachePath))
            {
                DirectoryInfo diLocal = new DirectoryInfo(thumbCachePath);
                diLocal.Delete(true);
            }

            // A zero handle is only logged. Init still stores it and carries on, so later window
            // info and page calls receive zero.
            if (hPresWnd == System.IntPtr.Zero)
            {
                Logger.LogError("Main Windows Handler is zero");
            }

            _hPresWnd = hPresWnd;
            Logger.Log("MobileControlMgr Init", LogType.Info);

            //获取或生成唯一机器标识符;
            //generate and save a unique mechine key
            string key = "Machine_Key";
            string machineKey = RegeditTool.GetRegisterValue(@"SOFTWARE\DefaultCompany\3DPPT", key,
                RegeditTool.RegistryKeyRoot.CurrentUser); // get mechine code from reg
            // The key is read from the current user's hive. A new 64-length code is generated and
            // written only when the value is missing or empty, so later runs get the same stored
            // value back.
            if (string.IsNullOrEmpty(machineKey))
            {
                machineKey = MathMethods.GenerateCheckCode(64); // generate machine code ,64
                RegeditTool.CreateRegisterKey(key, machineKey, @"SOFTWARE\DefaultCompany\3DPPT",
                    RegeditTool.RegistryKeyRoot.CurrentUser); // save reg to this
            }

            //login
            if (_loginData == null)
            {
                //登陆 SDK实现了登录模块，可登陆后设置
                //Login SDK implements the login module, which can be set after logging in·
                LoginModule LoginMode = LoginModule.Instance;
                LoginMode.onLoginFailed += delegate (HTTPRequest request, object[] args) {
                    Logger.LogError(request.Response.DataAsText);
                };
                Logger.Log(string.Format("Start Login {0}", "demo.user@mail.example"), LogType.Info);
                // record environment
                int ucEnv = LoginModule.Instance.GetUCEnvironmentType();
                // change envirement
                LoginModule.Instance.SetUCHost(LoginModule.UCHostVersion.STD, LoginModule.UCHostEnvironment.ALPHA);
                // The environment type is saved first, the host is switched to STD/ALPHA just for
                // this login request, and the saved int is then cast back to UCHostEnvironment to
                // restore it. The result arrives later through OnLoginSuccess or OnloginFaild.
                LoginModule.Instance.CLoginS("demo.user@mail.example", "<password>", "<app-id>",
                    new UnityAction<LoginData>(OnLoginSuccess), new UnityAction<HTTPRequest, object[]>(OnloginFaild));
                // back to environment
                LoginModule.Instance.SetUCHost(LoginModule.UCHostVersion.STD, (LoginModule.UCHostEnvironment)ucEnv);
                // Returning here skips InitSdk and the window setup. OnLoginSuccess performs both
                // once the login completes, so the SDK is not ready when Init returns on this
                // path.
                return;//下面的会在登陆完成后执行
            }

            // This point is reached only when login data already exists, for example on a second
            // Init after a successful login with no UnInit in between.
            MobileSdkMgr.Instance.InitSdk(_loginData);

            // The same handle fills both the edit window and the play window.
            SetPPTInfoWnd(new PPTInfoObject.wndInfo() { edit_wnd = _hPresWnd.ToInt32(), play_wnd = _hPresWnd.ToInt32() });
        }
        /// <summary>
        /// SDK卸载函数
        /// </summary>
        public void UnInit()
        {
            // Clearing both fields means the next Init starts a fresh login, and the next read of
            // PPTInfoObject rebuilds the defaults.
            _loginData = null;
            _pptInfoObject = null;
            MobileSdkMgr.Instance.UnInitSDk();
        }

        /// <summary>
        /// 登录成功回调方法
        /// </summary>
        /// <param name="loginData"></param>
        private void OnLoginSuccess(LoginData loginData)
        {
            Logger.Log("Login Success !! ", LogType.Info);
            LogHelper.Log("Login Success !! ", LogHelper.LogType.INFO);

            // The data is stored before InitSdk runs, so later Init calls skip the login. The two
            // calls that follow repeat the tail of Init.
            _loginData = loginData;
            MobileSdkMgr.Instance.InitSdk(_loginData);
            SetPPTInfoWnd(new PPTInfoObject.wndInfo() { edit_wnd = _hPresWnd.ToInt32(), play_wnd = _hPresWnd.ToInt32() });
        }

        /// <summary>
        /// 登录失败回调方法
        /// </summary>
        /// <param name="request"></param>
        /// <param name="ob"></param>
        private void OnloginFaild(HTTPRequest request, object[] ob)
        {
            // The null-conditional on Response means a request that has no response logs only the
            // prefix.
            LogHelper.Log("Login failed !! " + request.Response?.DataAsText, LogHelper.LogType.INFO);
        }

        /// <summary>
        /// 切换播放编辑状态
        /// </summary>
        /// <param name="isPlay">true：播放状态；false：编辑状态</param>
        /// <param name="uid">切换的页面索引</param>
        public bool SwitchState(bool isPlay, string uid)
        {
            // The result comes straight from the manager, using the handle stored by Init.
            return MobileSdkMgr.Instance.PagePlayStateChanged(_hPresWnd, isPlay, uid);
        }

        /// <summary>
        /// 切换页面
        /// </summary>
        /// <param name="num">页码数</param>
        public bool PageChanaged(int num)
        {
            // Page numbers start at 1. Zero or a negative value returns false without calling the
            // SDK.
            if (num <= 0)
            {
                return false;
            }
            return MobileSdkMgr.Instance.PageChanaged(_hPresWnd, num);
        }

        /// <summary>
        /// 获取二维码内容
        /// </summary>
        /// <returns></returns>
        public Texture2D GetQRCodeTexture()
        {
            // The content string from the SDK is drawn as a 256 by 256 texture.
            return QRCodeHelper.GetQRCodeTexture(MobileSdkMgr.Instance.GetQRCodeContent(), 256, 256);
        }

        /// <summary>
        /// 发送吐司
        /// </summary>
        /// <param name="session"></param>
        /// <param name="toast">吐司内容</param>
        /// <returns></returns>
        public bool SendToast(string session, string toast)
        {
            // Only an empty toast is rejected here; session is passed on unchecked.
            if (string.IsNullOrEmpty(toast))
            {
                return false;
            }
            return MobileSdkMgr.Instance.SendToast(session, toast);
        }

        /// <summary>
        /// 发送特定的缩略图
        /// </summary>
        /// <param name="oper">具体的请求消息json映射</param>
        /// <param name="path">资源路径</param>
        /// <param name="pageInt">页码数</param>
        /// <returns></returns>
        public bool SendThumbFile(MoRecvCmdOper oper, string path, int pageInt)
        {
            if (oper == null || string.IsNullOrEmpty(path))
            {
                return false;
            }
            // oper.value must hold a decimal page number. int.Parse throws on null or non-numeric
            // text, and that exception reaches the caller.
            int value = int.Parse(oper.value);//当前选择的页码数
            // Only the exact operation "req_hd" asks for the high-definition image. Any other
            // value sends the ordinary thumbnail.
            bool isHd = oper.oper == "req_hd";//是否发送高清的
            string session = oper.session;
            return MobileSdkMgr.Instance.SendThumbFile(session, path, value, isHd);
        }

        /// <summary>
        /// 主动发送某张缩略图及大图
        /// </summary>
        /// <param name="pageNum">页码数</param>
        /// <param name="path">资源路径</param>
        /// <returns></returns>
        public bool SendThumbFileForward(int pageNum, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // The request is sent with an empty session and HD set to true.
            return MobileSdkMgr.Instance.SendThumbFile("", path, pageNum, true); ;
        }

        /// <summary>
        /// 设置当前PPT名称
        /// </summary>
        /// <param name="pptName">名称</param>
        /// <returns></returns>
        public bool SetPPTName(string pptName)
        {
            if (string.IsNullOrEmpty(pptName))
            {
                return false;
            }
            // Changing the cached object means later sends still carry the name. For example,
            // SetPPTName("A") followed by SetPageCount(5) sends name A with count 5.
            PPTInfoObject.ppt_name = pptName;
            return MobileSdkMgr.Instance.SetParamJson(ParamType.pptinfo, PPTInfoObject, "");
        }

        /// <summary>
        /// 设置当前页数
        /// </summary>
        /// <param name="pageCount">页面数量</param>
        /// <returns></returns>
        public bool SetPageCount(int pageCount)
        {
            if (pageCount <= 0)
            {
                return false;
            }
            // Only the count changes; the name, sizes and window already in the cache are sent
            // with it.
            PPTInfoObject.slide_count = pageCount;
            return MobileSdkMgr.Instance.SetParamJson(ParamType.pptinfo, PPTInfoObject, "");
        }

        /// <summary>
        /// 设置所有的PPT信息
        /// </summary>
        /// <param name="pptName">文档名称</param>
        /// <param name="pageCount">页码统计</param>
        /// <param name="uid">当前展示的页码索引</param>
        /// <returns></returns>
        public bool SetPPTInfo(string pptName, int pageCount, string uid)
        {
            if (string.IsNullOrEmpty(pptName) || pageCount <= 0)
            {
                return false;
            }
            PPTInfoObject.ppt_name = pptName;
            PPTInfoObject.slide_count = pageCount;
            // The only setter here that forwards a caller-supplied uid; the others pass an empty
            // string.
            return MobileSdkMgr.Instance.SetParamJson(ParamType.pptinfo, PPTInfoObject, uid);
        }

        public bool SetPPTInfoWnd(PPTInfoObject.wndInfo currentWndInfo)
        {
            // A separate object is sent with isUpdateThumb set to false and the show rect set to
            // Unity's screen size. For example, a 1920 by 1080 screen gives the rect
            // 0,0,1920,1080.
            PPTInfoObject pptInfoObjTemp = new PPTInfoObject
            {
                ppt_name = PPTInfoObject.ppt_name,
                slide_count = PPTInfoObject.slide_count,
                slide_edit_size = PPTInfoObject.slide_edit_size,
                window = currentWndInfo,
                isUpdateThumb = false,
                slide_show_rect = new PPTInfoObject.Rect()
                {
                    left = 0,
                    top = 0,
                    right = Screen.width,
                    bottom = Screen.height
                }
            };
            // The cache also takes the new window and screen rect, so later sends from the other
            // setters carry them too.
            PPTInfoObject.window = currentWndInfo;
            PPTInfoObject.slide_show_rect = new PPTInfoObject.Rect()
            {
                left = 0,
                top = 0,
                right = Screen.width,
                bottom = Screen.height
            };
            return MobileSdkMgr.Instance.SetParamJson(ParamType.pptinfo, pptInfoObjTemp, "");
        }

        /// <summary>
        /// 设置PPT信息
        /// </summary>
        /// <param name="pptName">文档名称</param>
        /// <param name="pageSize">页码总数量</param>
        /// <param name="editSize">编辑区域大小</param>
        /// <param name="showRect">展示区域大小</param>
        public bool SetPPTInfo(string pptName, int pageSize, PPTInfoObject.Size editSize, PPTInfoObject.Rect showRect)
        {
            // With invalid arguments the cache is left as it is and its current contents, or the
            // defaults, are sent anyway.
            if (string.IsNullOrEmpty(pptName) || pageSize <= 0 || editSize == null || showRect == null)
            {
                Logger.LogError("SetPPTInfo args error;set default args");
            }
            else
            {
                // The window is read from the old cache, or from freshly built defaults, before
                // the field is replaced, so the previous window survives the change.
                _pptInfoObject = new PPTInfoObject()
                {
                    ppt_name = pptName,
                    slide_count = pageSize,
                    slide_edit_size = editSize,
                    slide_show_rect = showRect,
                    window = PPTInfoObject.window
                };
            }
            return MobileSdkMgr.Instance.SetParamJson(ParamType.pptinfo, PPTInfoObject, "");
        }

        /// <summary>
        /// 设置画笔开关状态
        /// </summary>
        /// <param name="showLeft">是否展示左边</param>
        public bool SetPPTBrushOpen(bool showLeft)
        {
            // The open operation carries the side the brush panel appears on. Clear, close, hide
            // and show send only their operation name.
            MobileBrush data = new MobileBrush();
            data.oper = "open";
            if (showLeft)
            {
                data.value = "left";
            }
            else
            {
                data.value = "right";
            }
            return MobileSdkMgr.Instance.SetParamJson(ParamType.brush, data, "");
        }

        /// <summary>
        /// 清除画笔轨迹
        /// </summary>
        public bool SetPPTBrushClear()
        {
            MobileBrush data = new MobileBrush();
            data.oper = "clear";
            return MobileSdkMgr.Instance.SetParamJson(ParamType.brush, data, "");
        }

        /// <summary>
        /// 关闭画笔轨迹
        /// </summary>
        public bool SetPPTBrushClose()
        {
            MobileBrush data = new MobileBrush();
            data.oper = "close";
            return MobileSdkMgr.Instance.SetParamJson(ParamType.brush, data, "");
        }

        /// <summary>
        /// 隐藏画笔
        /// </summary>
        public bool SetPPTBrushHide()
        {
            MobileBrush data = new MobileBrush();
            data.oper = "hide";
            return MobileSdkMgr.Instance.SetParamJson(ParamType.brush, data, "");
        }

        /// <summary>
        /// 展示画笔
        /// </summary>
        public bool SetPPTBrushShow()
        {
            MobileBrush data = new MobileBrush();
            data.oper = "show";
            return MobileSdkMgr.Instance.SetParamJson(ParamType.brush, data, "");
        }

        /// <summary>
        /// 设置应用文档传图功能
        /// </summary>
        /// <param name="qrCodePath">二维码地址</param>
        /// <param name="showX">展示文档窗口坐标系x值</param>
        /// <param name="showY">展示文档窗口坐标系y值</param>
        /// <param name="valueParam">2D应用页面cloud_filetransfer_effect_pos.h的枚举值</param>
        public bool SetPPTFileTransfer(string qrCodePath, float showX, float showY, string valueParam)
        {
            LogHelper.Log("SetPPTFileTransfer--showX:" + showX + ",showY:" + showY + ",valueParam:" + valueParam + ",qrCodePath:" + qrCodePath, LogHelper.LogType.INFO);
            // Only response_menu_pos is filled; response_send_current_file stays at its default.
            PPTFiletransfer data = new PPTFiletransfer
            {
                response_menu_pos = new PPTFiletransfer.ResponseMenuPos()
                {
                    QR_code_path = qrCodePath,
                    show_x = showX,
                    show_y = showY,
                    value = valueParam,
                }
            };
            return MobileSdkMgr.Instance.SetParamJson(ParamType.file_transfer, data, "");
        }

        /// <summary>
        /// 传输当前文件功能
        /// </summary>
        /// <param name="filePath">当前文件路径</param>
        public bool PPTFiletransferCurrenFile(string filePath)
        {
            LogHelper.Log("PPTFiletransferCurrenFile--filePath:" + filePath, LogHelper.LogType.INFO);
            // The whole path is passed in the name field.
            PPTFiletransfer data = new PPTFiletransfer
            {
                response_send_current_file = new PPTFiletransfer.ResponseSendCurrentFile
                {
                    name = filePath,
                }
            };
            return MobileSdkMgr.Instance.SetParamJson(ParamType.file_transfer, data, "");
        }

        /// <summary>
        /// When the cache is empty it is rebuilt with one slide, a 960 by 640 edit size and a show
        /// rect running from 20,0 to 1900,1200. The window is not set in these defaults until
        /// SetPPTInfoWnd runs.
        /// </summary>
        private PPTInfoObject PPTInfoObject
        {
            get
            {
                if (_pptInfoObject == null)
                {
                    _pptInfoObject = new PPTInfoObject()
                    {
                        ppt_name = "演示文档",
                        slide_count = 1,
                        slide_edit_size = new PPTInfoObject.Size()
                        {
                            width = 960,
                            height = 640,
                        },
                        slide_show_rect = new PPTInfoObject.Rect()
                        {
                            left = 20,
                            top = 0,
                            right = 1900,
                            bottom = 1200,
                        }
                    };
                }

                // Callers get the cached instance itself, so changes made through this property
                // persist between calls.
                return _pptInfoObject;
            }
        }
    }
}
