using System;
using System.Runtime.InteropServices;

namespace EltaTix
{
    // Subclasses the editor's window procedure (Windows only): every message goes to the registered
    // procedure and to WinWindow, minimising and restoring to their handlers, then to the window's own
    // procedure.
    public static class WinMsgHandler
    {
        public delegate bool OnWindProcDelegate(uint message, IntPtr wParam, IntPtr lParam);

        public delegate int OnWindMiniSizeDelegate();

        public delegate int OnWindRestoreDelegate();

        private delegate IntPtr WndProc(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam);

        private const int GWLP_WNDPROC = -4;
        private const uint WM_SIZE = 0x0005;
        private const int SIZE_RESTORED = 0;
        private const int SIZE_MINIMIZED = 1;
        private const int SIZE_MAXIMIZED = 2;

        private static IntPtr _hWnd = IntPtr.Zero;
        private static IntPtr _oldProc = IntPtr.Zero;
        // Kept in a field so the collector does not free the procedure the window calls.
        private static WndProc _newProc;
        private static OnWindProcDelegate _winProc;
        private static OnWindMiniSizeDelegate _miniSize;
        private static OnWindRestoreDelegate _restore;
        private static bool _minimized;

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowProc(IntPtr hWnd, int nIndex, WndProc newProc);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowProc(IntPtr hWnd, int nIndex, IntPtr oldProc);

        [DllImport("user32.dll")]
        private static extern IntPtr CallWindowProc(IntPtr prevProc, IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam);

        [DllImport("Shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SetCurrentProcessExplicitAppUserModelID(string appId);

        public static void Init(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero || _hWnd != IntPtr.Zero)
            {
                return;
            }
            _hWnd = hWnd;
            _newProc = WindowProc;
            _oldProc = SetWindowProc(hWnd, GWLP_WNDPROC, _newProc);
        }

        public static void RegisterWinProcHandle(OnWindProcDelegate handle)
        {
            _winProc = handle;
        }

        public static void RegisterWindMiniSizeHandle(OnWindMiniSizeDelegate handle)
        {
            _miniSize = handle;
        }

        public static void RegisterWindRestoreHandle(OnWindRestoreDelegate handle)
        {
            _restore = handle;
        }

        // Groups the process's taskbar buttons under the given id.
        public static void SetAppUserModeId(string appId)
        {
            SetCurrentProcessExplicitAppUserModelID(appId);
        }

        public static void release()
        {
            if (_hWnd != IntPtr.Zero && _oldProc != IntPtr.Zero)
            {
                SetWindowProc(_hWnd, GWLP_WNDPROC, _oldProc);
            }
            _hWnd = IntPtr.Zero;
            _oldProc = IntPtr.Zero;
            _winProc = null;
            _miniSize = null;
            _restore = null;
        }

        private static IntPtr WindowProc(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam)
        {
            if (_winProc != null)
            {
                _winProc(message, wParam, lParam);
            }
            if (message == WM_SIZE)
            {
                int sizeType = wParam.ToInt32();
                if (sizeType == SIZE_MINIMIZED)
                {
                    _minimized = true;
                    if (_miniSize != null) _miniSize();
                }
                else if (_minimized && (sizeType == SIZE_RESTORED || sizeType == SIZE_MAXIMIZED))
                {
                    _minimized = false;
                    if (_restore != null) _restore();
                }
            }
            IntPtr? result = WinWindow.HandleMessage(hWnd, message, wParam, lParam);
            if (result.HasValue)
            {
                return result.Value;
            }
            return CallWindowProc(_oldProc, hWnd, message, wParam, lParam);
        }
    }
}
