/*
 * Shows the Windows open-file dialog through Comdlg32 and finds a window to own it. GetMainHwnd
 * walks the current process's top-level windows with EnumWindows, then each one's child windows,
 * and keeps the handle of a child whose title contains "GameView". The callbacks hand that handle
 * back through the shared static hSearchWnd, so FindWindowHandle must clear it before the
 * enumeration and read it afterwards. OpenFilePicker uses the handle as the dialog owner and
 * returns the chosen path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace ValsaRo
{
    internal class FilePicker
    {
        [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumWindowsProc ewp, IntPtr lParam);

        public delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);

        [DllImport("User32.dll")]
        public static extern int EnumChildWindows(IntPtr WinHandle, EnumChildWindow ecw, IntPtr lParam);

        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr WinHandle, StringBuilder Title, int size);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        /// <summary>
        /// Cached once a search finds a window; it stays zero while nothing matches, so GetMainHwnd
        /// searches again on every call until a match appears.
        /// </summary>
        private static IntPtr hMainWnd = IntPtr.Zero; // 主窗口句柄
        /// <summary>
        /// Written only by _EnumChildProc during an enumeration; because _EnumWindowsProc always
        /// returns true, EnumWindows keeps going, and a later matching window overwrites an earlier
        /// one.
        /// </summary>
        private static IntPtr hSearchWnd = IntPtr.Zero; // 当前配置窗口句柄

        public static IntPtr GetMainHwnd()
        {
            if (IntPtr.Zero == hMainWnd)
            {
                FindWindowHandle((uint)System.Diagnostics.Process.GetCurrentProcess().Id);
                hMainWnd = hSearchWnd;
            }

            return hMainWnd;
        }

        public static IntPtr FindWindowHandle(uint dwPid)
        {
            hSearchWnd = IntPtr.Zero;
            // The process id travels as lParam and is compared against each window's owner in
            // _EnumWindowsProc.
            EnumWindows(new EnumWindowsProc(_EnumWindowsProc), new IntPtr(dwPid));
            return hSearchWnd;
        }

        private static bool _EnumChildProc(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder sb = new StringBuilder();
            // Setting Length gives the builder 256 characters of room for GetWindowText to fill.
            sb.Length = 256;
            GetWindowText(hWnd, sb, 256);
            if (sb.ToString().Contains("GameView"))
            {
                hSearchWnd = hWnd;
                // Returning false ends the child enumeration for this parent only, not the outer
                // EnumWindows walk.
                return false;
            }

            return true;
        }

        private static bool _EnumWindowsProc(IntPtr hWnd, IntPtr lParam)
        {
           //父窗口
            uint dwProcessId = 0;
            GetWindowThreadProcessId(hWnd, ref dwProcessId);
            // Only windows owned by the given process id have their children searched.
            if ((int)lParam == dwProcessId)
            {
                StringBuilder sb = new StringBuilder();
                sb.Length = 256;
                GetWindowText(hWnd, sb, 256);
                EnumChildWindows(hWnd, new EnumChildWindow(_EnumChildProc), lParam);
            }

            return true;
        }

        public static string OpenFilePicker(string fileFilter, string defaultPath = "", string title = null)
        {
            string path = string.Empty;
            OpenFileName ofn = new OpenFileName();
            // The native call needs the structure's marshaled size.
            ofn.structSize = Marshal.SizeOf(ofn);
            ofn.dlgOwner = GetMainHwnd();
            ofn.filter = fileFilter;
            // This 256-character buffer is copied into unmanaged memory to receive the selected
            // path, and maxFile tells the dialog how large it is.
            string fileFilePath = new string(new char[256]);
            ofn.file = Marshal.StringToBSTR(fileFilePath);
            ofn.maxFile = fileFilePath.Length;
            ofn.fileTitle = new string(new char[64]);
            ofn.maxFileTitle = ofn.fileTitle.Length;
            string homedrive = defaultPath;
            homedrive = homedrive.Replace('/', '\\');
            ofn.initialDir = homedrive;
            if (title == null)
                title = "选择文件";
            ofn.title = title;
            ofn.defExt = null;
            ofn.flags = 0x80000 | 0x1000 | 0x00000800 | 0x000008;
            if (GetOpenFileName(ofn))
            {
                IntPtr retString = ofn.file;
                // The result is read up to the first null character; if the dialog is cancelled,
                // path stays empty.
                path = Marshal.PtrToStringAuto(retString);
                Marshal.FreeBSTR(ofn.file);
            }

            return path;
        }
    }
}
