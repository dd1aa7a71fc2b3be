/*
 * Declares callback delegate types, enums and structs whose shapes match Win32 window, message,
 * hook and cursor data, for use with native calls. Structs without a layout attribute default to
 * sequential layout in C#, so their fields marshal in declaration order.
 */
using System;

namespace VoiceComponent
{
    public delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);
    public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
    public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);   

    public enum MessageType
    {
        MSG_NONE = 1,
        /// <summary>
        /// 二维PPT接收端消息
        /// </summary>
        MSG_2DPPT = 2000,
    }

    /// <summary>
    /// Eight directions in opposite pairs, such as left and right horizontal or the two ends of
    /// each diagonal, with None as 8 for no direction.
    /// </summary>
    public enum MouseDir
    {
        LHorizontal = 0,
        RHorizontal = 1,
        TVertical = 2,
        BVertical = 3,
        TLDecline135 = 4,
        BRDecline135 = 5,
        BLDecline45 = 6,
        TRDecline45 = 7,
        None = 8,
    };

    /// <summary>
    /// Four UInt16 fields make this header 8 bytes.
    /// </summary>
    public struct IPC_Head
    {
        ///不同版本必须保证兼容
        public System.UInt16 wVersion;
        ///包总大小（包大小为2的倍数）
        public System.UInt16 wPacketSize;
        //网络命令码-主命令码
        public System.UInt16 wMainCmdID;
        //网络命令码-子命令码
        public System.UInt16 wSubCmdID;
    }

    /// <summary>
    /// Matches the Win32 COPYDATASTRUCT used with WM_COPYDATA: dwData is a caller-defined value,
    /// cbData the byte count, and lpData points to those bytes.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    //窗口的显示状态
    struct WINDOWPOS
    {
        /// <summary>
        /// x and y give the window position, and cx and cy give its width and height.
        /// </summary>
        public IntPtr hwnd;
        public IntPtr hwndInsertAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public uint flags;
    }

    public struct MinMaxInfo
    {
        POINT ptReserved;
        POINT ptMaxSize;
        POINT ptMaxPosition;
        POINT ptMinTrackSize;
        POINT ptMaxTrackSize;
    }

    public struct MouseHookInfo
    {
        public POINT pt;
        public int hwnd;
        public int wHitTestCode;
        public int dwExtraInfo;
    }

    /// <summary>
    /// Mirrors the Win32 NCCALCSIZE_PARAMS layout; lppos is private, so it only carries its pointer
    /// through marshalling.
    /// </summary>
    public struct NCCALCSIZE_PARAMS
    {
        public RECT rcNewWindow;
        public RECT rcOldWindow;
        public RECT rcClient;
        IntPtr lppos;
    }

    /// <summary>
    /// These are the standard Win32 system cursor resource IDs, passed as the cursor name when
    /// loading a system cursor.
    /// </summary>
    public enum ECursor
    {
        IDC_ARROW = 32512,
        IDC_IBEAM = 32513,
        IDC_WAIT = 32514,
        IDC_CROSS = 32515,
        IDC_UPARROW = 32516,
        IDC_SIZE = 32640,
        IDC_ICON = 32641,
        IDC_SIZENWSE = 32642,
        IDC_SIZENESW = 32643,
        IDC_SIZEWE = 32644,
        IDC_SIZENS = 32645,
        IDC_SIZEALL = 32646,
        IDC_NO = 32648,
        IDC_HAND = 32649,
        IDC_APPSTARTING = 32650,
        IDC_HELP = 32651
    }

    public enum TaskBarEdge
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
    }

}
