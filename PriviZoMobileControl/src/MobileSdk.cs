using System;
using System.Runtime.InteropServices;
namespace PriviZo.MobileControl
{
    /// <summary>
    /// Selects which settings group SetParamByJson updates.
    /// </summary>
    public enum ParamType
    {
        domain,
        account,
        pptinfo,
        mouse_cursor,
        brush,
        file_transfer
    }

    internal enum LogType
    {
        Info,
        Warning,
        Error
    }

    internal static class MobileSdk
    {
        /// <summary>
        /// SDK 回调方法类型，需与C函数一致
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int FP_QRContentChangedDelegate(string json);//回调的命令参数是json的形式

        /// <summary>
        /// The delegate instance passed to SetCallbackFunc has to be kept referenced on the managed
        /// side, or the garbage collector can free it while native code still holds the pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int FP_CtrlerStatusDelegate(string json);//回调的命令参数是json的形式

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int FP_RecvUnRecogPacketDelegate(string session, string pData, uint dataSize);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public delegate int FP_RecvOperDelegate(string json);

        /// <summary>
        /// C++ dll call C# method type
        /// </summary>
        public enum CallbackType
        {
            /// <summary>
            /// change QR code 
            /// </summary>
            CT_QRChange,

            /// <summary>
            /// RemoteCtrler state callback
            /// </summary>
            CT_CtrlerStatus,

            /// <summary>
            /// receive unknow packetFP_RecvUnRecogPacket
            /// </summary>
            CT_RecvPacket,

            /// <summary>
            /// receive command
            /// </summary>
            CT_RecvCmdOper,
        }

        /// <summary>
        /// 初始化，重载
        /// </summary>
        /// <param name="configCachePath">配置缓存路径</param>
        /// <param name="logPath">日志路径</param>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Init(string configCachePath, string logPath, string ppt101LibraryPath);

        /// <summary>
        /// 初始化，重载
        /// </summary>
        /// <param name="lanPort">局域网通讯固定端口号，外部UDP广播时必须知道此端口号才能发现</param>
        /// <param name="recvFilePath">存储远程传入文件目录</param>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LazyInit(int lanPort, string recvFilePath);

        /// <summary>
        /// Uses the default calling convention, unlike the other imports that declare Cdecl.
        /// </summary>
        [DllImport("Mobile")]
        public static extern int UnInit();

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="json">设置参数json object</param>
        /// <returns>-1 设置失败 0 
        /// 成功 </returns>
        [DllImport("Mobile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetParamByJson(string json, string uid);

        /// <summary>
        /// send packet
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pData"></param>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendPacket(string session, string pData, uint dataSize);

        /// <summary>
        /// send oper to mobile
        /// </summary>
        /// <param name="jsonText">json text</param>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendCmdOper(string jsonText);

        /// <summary>
        /// send thumb and hd file
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pFilePath"></param>
        /// <param name="pageNum"></param>
        /// <param name="isHDThumb"></param>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SendThumbFile(IntPtr session, string pFilePath, int pageNum, int isHDThumb);

        [DllImport("Mobile", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PagePlayStateChanged(IntPtr hPresWnd, int isPlay, string uid);

        [DllImport("Mobile", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PageChanged(IntPtr hPresWnd, int pageNum);

        /// <summary>
        /// 设置回调函数
        /// </summary>
        /// <param name="setType">Call back type</param>
        /// <param name="pFunc">call back function</param>
        [DllImport("Mobile", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallbackFunc(CallbackType setType, IntPtr pFunc);

        /// <summary>
        /// Get QR content
        /// </summary>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetQRContent();

        /// <summary>
        /// release resource
        /// </summary>
        /// <param name="type">see enumInternalResType</param>
        /// <param name="pData">value that will be released</param>
        /// <returns></returns>
        [DllImport("Mobile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReleaseRes(int type, IntPtr pData);
    }
}
