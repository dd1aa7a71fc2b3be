using System;
using System.Runtime.InteropServices;
using System.Text;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;

namespace EltaTix
{
    // Win32 calls of the editor's window, mutex and shell dialogs (Windows only).
    public static class WindowsAPI
    {
        public const int SW_HIDE = 0;
        public const int SW_RESTORE = 9;

        private const int WM_COPYDATA = 0x4A;
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_LAYERED = 0x80000;
        private const int LWA_ALPHA = 0x2;

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        public delegate bool EnumChildWindow(IntPtr hWnd, IntPtr lParam);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool ReleaseMutex(IntPtr hMutex);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        // The error code left by the last call above (ERROR_ALREADY_EXISTS = 183 after CreateMutex).
        public static long GetLastError()
        {
            return Marshal.GetLastWin32Error();
        }

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        private static extern bool SetLayeredWindowAttributes(IntPtr hWnd, uint crKey, byte bAlpha, uint dwFlags);

        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern int EnumChildWindows(IntPtr hWndParent, EnumChildWindow lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern uint GetWindowThreadProcessIdNative(IntPtr hWnd, ref uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHBrowseForFolder(ref BrowseInfo lpbi);

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        public static uint GetWindowThreadProcessId(IntPtr hWnd, ref long processId)
        {
            uint pid = 0;
            uint threadId = GetWindowThreadProcessIdNative(hWnd, ref pid);
            processId = pid;
            return threadId;
        }

        public static void SetWindowStyle(IntPtr hWnd, int nIndex, long style)
        {
            SetWindowLong(hWnd, nIndex, unchecked((int)style));
        }

        // Makes the window layered with the given alpha (0 = fully transparent), or takes the layered style off.
        public static void SetWndTransparency(IntPtr hWnd, byte alpha, bool layered)
        {
            int exStyle = GetWindowLong(hWnd, GWL_EXSTYLE);
            if (layered)
            {
                SetWindowLong(hWnd, GWL_EXSTYLE, exStyle | WS_EX_LAYERED);
                SetLayeredWindowAttributes(hWnd, 0, alpha, LWA_ALPHA);
            }
            else
            {
                SetWindowLong(hWnd, GWL_EXSTYLE, exStyle & ~WS_EX_LAYERED);
            }
        }

        // Sends a UTF-8 string to another window by WM_COPYDATA, tagged with id.
        public static void SendCopyDataMsg(IntPtr hWnd, int id, string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.dwData = (IntPtr)id;
            cds.cbData = bytes.Length;
            cds.lpData = Marshal.AllocHGlobal(Math.Max(bytes.Length, 1));
            try
            {
                Marshal.Copy(bytes, 0, cds.lpData, bytes.Length);
                SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref cds);
            }
            finally
            {
                Marshal.FreeHGlobal(cds.lpData);
            }
        }

        // Finds the window of the process whose title is the product name: among the host window's children
        // when a host handle is given, else among the top-level windows. The callback gets 0 and the handle,
        // or -1 and zero when none is found.
        public static void FindWindowHandler(string title, int processId, IntPtr hostHandle, Action<int, IntPtr> callback)
        {
            IntPtr found = IntPtr.Zero;
            EnumWindowsProc match = (hWnd, lParam) =>
            {
                long pid = 0;
                GetWindowThreadProcessId(hWnd, ref pid);
                if (pid != processId)
                {
                    return true;
                }
                StringBuilder text = new StringBuilder(256);
                GetWindowText(hWnd, text, 256);
                if (text.ToString() == title)
                {
                    found = hWnd;
                    return false;
                }
                return true;
            };
            if (hostHandle != IntPtr.Zero)
            {
                EnumChildWindows(hostHandle, new EnumChildWindow(match), IntPtr.Zero);
            }
            else
            {
                EnumWindows(match, IntPtr.Zero);
            }
            if (callback != null)
            {
                callback(found != IntPtr.Zero ? 0 : -1, found);
            }
        }
    }
}
