using Newtonsoft.Json;
using PriviZo.Network.Login;
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace PriviZo.MobileControl
{
    /// <summary>
    /// Wraps the native MobileSdk. It initializes the SDK, sends the server and account parameters,
    /// and forwards native callbacks to the Action fields below.
    /// </summary>
    public class MobileSdkMgr
    {
        #region Singleton
        private static MobileSdkMgr _instance;
        private static object locker = new object();
        private MobileSdkMgr() { }
        public static MobileSdkMgr Instance
        {
            get
            {
                // Double-checked lock, so concurrent first calls create only one instance.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                            _instance = new MobileSdkMgr();
                    }
                }
                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// The static native callbacks forward to these handlers. A handler left null silently
        /// drops the event.
        /// </summary>
        public Action<string, string> OnRecvUnRecogPacketAction;
        public Action<MoRecvCmdOper> OnRecvOperAction;
        public Action<MobileState> OnCtrlerStatusAction;
        public Action<QRInfo> OnQRContentChangedAction;

        bool _init;

        /// <summary>
        /// Order matters: Init first, then LazyInit with the port and receive folder, then
        /// parameters and callbacks.
        /// </summary>
        internal bool InitSdk(LoginData loginData)
        {
            if (!_init)
                _init = true;

			DirectoryInfo root = new DirectoryInfo(Application.dataPath);
			LogHelper.Log("pptLibraryPath:" + root.Parent.FullName, LogHelper.LogType.Info);
			// The library folder sits beside the data folder, so Game/X_Data gives
			// Game\101Library.
			string tartgetPath = root.Parent.FullName + "\\" + "101Library";
            LogHelper.Log("targetPptLibraryPath:" + tartgetPath, LogHelper.LogType.Info);
            if (MobileSdk.Init(RunEnvir.ConfigCachePath, RunEnvir.ConfigCachePath, tartgetPath) < 0)
            {
                Logger.LogError("MobileSdk Init Fail");
                _init = false;
                return false;
            }
			if (MobileSdk.LazyInit(RunEnvir.Port, RunEnvir.ReceFilePath) < 0)
            {
                Logger.LogError("MobileSdk LazyInit Fail");
                _init = false;
                return false;
            }
            Logger.Log("MobileSdk Init Success");
            // The single & runs both steps even when the first fails, so callbacks are still
            // registered.
            return SetParamByJson(loginData) & RegisterCallback();
        }

        internal bool UnInitSDk()
        {
            if (!_init)
                return false;
            _init = false;
            // Times the native shutdown for the log. Only a positive native result counts as
            // success.
            float timestart = Time.realtimeSinceStartup;
            float resultval = MobileSdk.UnInit();
			LogHelper.Log(string.Format("Mobile UnInit time {0}",Time.realtimeSinceStartup - timestart), LogHelper.LogType.Info);
            return resultval > 0;
        }

        


        private bool SetParamByJson(LoginData loginData)
        {
            bool returnVal = true;
            ServerHostObject serverHost = new ServerHostObject
            {
                uc_host = "aqapi.service.example",
                cs_host = "cs.service.example",
                cs_cdnhost = "cdncs.service.example",
                qr_prochost = "https://3dppt.service.example/",
                server_managerhost = "ppt-roommanager.service.example",
                server_resmgrhost = "resourcemng.service.example",
            };
            // &= keeps going after a failure so the account is still sent. The combined result
            // still reports any failure.
            returnVal &= SetParamJson(ParamType.domain, serverHost);

            AccountObject accountInfo = new AccountObject
            {
                token = loginData.access_token,
                mackey = loginData.mac_key,
                orgname = loginData.orgname,
                serverTime = loginData.server_time,
                loginTick = System.DateTime.Now.Ticks,//获取当前时间戳
            };
            returnVal &= SetParamJson(ParamType.account, accountInfo);
            if (!returnVal)
            {
                Logger.LogError("SetParamByJson error");
            }
            return returnVal;
        }

        /// <summary>
        /// Sends {"type":"&lt;ParamType name&gt;","param":{...}}, so ParamType.account gives type
        /// "account". uid is empty unless given.
        /// </summary>
        internal bool SetParamJson(ParamType type, BaseParamObject paramObject, string uid = "")
        {
            Logger.Log(paramObject.ToString());
            JsonPacket jpk = new JsonPacket
            {
                type = type.ToString(),
                param = paramObject
            };
            return MobileSdk.SetParamByJson(jpk.ToString(), uid) >= 0;
        }

        private bool RegisterCallback()
        {
            int resultval = MobileSdk.SetCallbackFunc(MobileSdk.CallbackType.CT_QRChange, Marshal.GetFunctionPointerForDelegate(new MobileSdk.FP_QRContentChangedDelegate(OnQRContentChanged)));
            if (resultval < 0)
            {
                Logger.LogError("RegisterCallback CT_QRChange error " + resultval);
            }

            int resultval2 = MobileSdk.SetCallbackFunc(MobileSdk.CallbackType.CT_CtrlerStatus, Marshal.GetFunctionPointerForDelegate(new MobileSdk.FP_CtrlerStatusDelegate(OnCtrlerStatus)));
            if (resultval2 < 0)
            {
                Logger.LogError("RegisterCallback CT_CtrlerStatus error " + resultval2);
            }

            int resultval3 = MobileSdk.SetCallbackFunc(MobileSdk.CallbackType.CT_RecvPacket, Marshal.GetFunctionPointerForDelegate(new MobileSdk.FP_RecvUnRecogPacketDelegate(OnRecvUnRecogPacket)));
            if (resultval3 < 0)
            {
                Logger.LogError("RegisterCallback CT_RecvPacket error " + resultval3);
            }

            int resultval4 = MobileSdk.SetCallbackFunc(MobileSdk.CallbackType.CT_RecvCmdOper, Marshal.GetFunctionPointerForDelegate(new MobileSdk.FP_RecvOperDelegate(OnRecvOper)));
            if (resultval4 < 0)
            {
                Logger.LogError("RegisterCallback CT_RecvCmdOper error " + resultval4);
            }

            // True only when all four registrations return exactly 1, since 1+1+1+1 = 4.
            return (resultval + resultval2 + resultval3 + resultval4) == 4;
        }

        #region 回调函数处理
        /// <summary>
        /// 收到无法识别类型的消息
        /// 无法识别的协议类型由上层应用解析
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pData"></param>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        static int OnRecvUnRecogPacket(string session, string pData, uint dataSize)
        {
            Instance.OnRecvUnRecogPacketAction?.Invoke(session, pData);
            return 1;
        }

        /// <summary>
        /// 收到由移动端发送过来的命令
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        static int OnRecvOper(string json)
        {
            MoRecvCmdOper recvOper = JsonConvert.DeserializeObject<MoRecvCmdOper>(json);
            Instance.OnRecvOperAction?.Invoke(recvOper);
            return 1;
        }

        /// <summary>
        /// 连接端状态 连上 或者断开
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        static int OnCtrlerStatus(string json)
        {
            MobileState controlerState = JsonConvert.DeserializeObject<MobileState>(json);
            Instance.OnCtrlerStatusAction?.Invoke(controlerState);
            return 1;
        }

        /// <summary>
        /// 二维码改变
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        static int OnQRContentChanged(string json)
        {
            QRInfo newQRInfo = JsonConvert.DeserializeObject<QRInfo>(json);
            Instance.OnQRContentChangedAction?.Invoke(newQRInfo);
            return 1;
        }
        #endregion

        internal string GetQRCodeContent()
        {
            if (!IsInit())
                return string.Empty;
            // The native string is copied into a managed string before ReleaseRes frees it;
            // reversing these calls would read freed memory.
            IntPtr hResult = MobileSdk.GetQRContent();
            string qRContent = Marshal.PtrToStringAnsi(hResult);
            MobileSdk.ReleaseRes(0, hResult);
            Logger.Log("GetQRCodeContent: " + qRContent);
            return qRContent;
        }

        internal bool SendPacket(string session, string pData)
        {
            if (!IsInit())
                return false;
            return MobileSdk.SendPacket(session, pData, (uint)pData.Length) > 0;
        }

        internal bool SendToast(string session, string toast)
        {
            if (!IsInit())
                return false;
            // Toasts travel as a command with tool "ppt" and oper "toast" through SendCmdOper.
            CmdOperObject cmdToast = new CmdOperObject
            {
                session = session,
                tool = "ppt",
                subtool = "",
                oper = "toast",
                value = toast
            };
            string outPut = cmdToast.ToString();
            return MobileSdk.SendCmdOper(outPut) > 0;
        }

        internal bool SendThumbFile(string session, string pFilePath, int pageNum, bool isHDThumb)
        {
            if (!IsInit())
                return false;

            // The session goes to unmanaged ANSI memory that is freed right after the call, so the
            // native side must not keep the pointer.
            IntPtr intPtrSession = Marshal.StringToCoTaskMemAnsi(session);
            bool val = MobileSdk.SendThumbFile(intPtrSession, pFilePath, pageNum, isHDThumb ? 1 : 0) > 0;
            Marshal.FreeCoTaskMem(intPtrSession);
            return val;
        }

        internal bool PagePlayStateChanged(IntPtr hPresWnd, bool isPlay, string uid)
        {
            if (!IsInit())
                return false;
            // The native flags are ints: 1 for true, 0 for false.
            return MobileSdk.PagePlayStateChanged(hPresWnd, isPlay ? 1 : 0, uid) > 0;
        }

        internal bool PageChanaged(IntPtr hPresWnd, int pageNum)
        {
            if (!IsInit())
                return false;
            return MobileSdk.PageChanged(hPresWnd, pageNum) > 0;
        }

        /// <summary>
        /// Logs an error every time a send is tried before InitSdk or after UnInitSDk.
        /// </summary>
        private bool IsInit()
        {
            if (!_init)
                Logger.LogError("Mobile SDK isn't init");
            return _init;
        }
    }
}
