using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EltaTix.CursorSystem;
using PriviZo.DragFile;
using UnityEngine;

namespace EltaTix
{
    // The editor's native window (Windows only): show style, title, shadow, caption areas, and the size,
    // cursor, close and file-drop notifications that WinMsgHandler's window procedure passes here.
    public static class WinWindow
    {
        public delegate void ChangeCursorDelegate(LPCSTR cursor);

        public static Action<WStyle> OnWindowStyleChange;
        public static Action OnWindowSizeChange;
        public static ChangeCursorDelegate OnCursorChange;
        // Asked on WM_CLOSE; true means the application closes itself, so the window does not close yet.
        public static Func<bool> OnApplicationCloseTerminateHandler;

        private const uint WM_SIZE = 0x0005;
        private const uint WM_CLOSE = 0x0010;
        private const uint WM_SETCURSOR = 0x0020;
        private const uint WM_NCHITTEST = 0x0084;
        private const uint WM_DROPFILES = 0x0233;
        private const int HTCLIENT = 1;
        private const int HTCAPTION = 2;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_MAXIMIZE = 3;
        private const int SW_MINIMIZE = 6;

        private static IntPtr _hWnd = IntPtr.Zero;
        private static bool _fullScreen;
        private static readonly List<GameObject> _captionObjects = new List<GameObject>();

        [StructLayout(LayoutKind.Sequential)]
        private struct MARGINS
        {
            public int left, right, top, bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x, y;
        }

        [DllImport("dwmapi.dll")]
        private static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS margins);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetWindowText(IntPtr hWnd, string text);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        private static extern bool ScreenToClient(IntPtr hWnd, ref POINT point);

        public static void OnInitActive(IntPtr hWnd, bool fullScreen, bool show, int width, int height)
        {
            _hWnd = hWnd;
            _fullScreen = fullScreen;
            if (width > 0 && height > 0)
            {
                SetWindowPos(hWnd, IntPtr.Zero, 0, 0, width, height, 0x0002 | 0x0004);
            }
            if (show)
            {
                WindowsAPI.ShowWindow(hWnd, fullScreen ? SW_MAXIMIZE : SW_SHOWNORMAL);
            }
        }

        public static void SetWinShadow(IntPtr hWnd)
        {
            MARGINS margins = new MARGINS { left = 1, right = 1, top = 1, bottom = 1 };
            DwmExtendFrameIntoClientArea(hWnd, ref margins);
        }

        public static void ShowWindow(WStyle style, int x, int y, int width, int height, bool repaint)
        {
            int cmd = SW_SHOWNORMAL;
            if (style == WStyle.Max || style == WStyle.Fullscreen)
            {
                cmd = SW_MAXIMIZE;
            }
            else if (style == WStyle.Min || style == WStyle.SW_MINIMIZE)
            {
                cmd = SW_MINIMIZE;
            }
            _fullScreen = style == WStyle.Fullscreen;
            WindowsAPI.ShowWindow(_hWnd, cmd);
            if (width > 0 && height > 0)
            {
                WindowsAPI.MoveWindow(_hWnd, x, y, width, height, repaint);
            }
            if (OnWindowStyleChange != null)
            {
                OnWindowStyleChange(style);
            }
        }

        public static void ExitFullScreen()
        {
            if (_fullScreen)
            {
                ShowWindow(WStyle.Normal, 0, 0, 0, 0, true);
            }
        }

        public static void SetWindowTitle(string title)
        {
            SetWindowText(_hWnd, title);
        }

        public static void SetTopWindow()
        {
            // HWND_TOPMOST, keeping size and position.
            SetWindowPos(_hWnd, new IntPtr(-1), 0, 0, 0, 0, 0x0001 | 0x0002);
        }

        // The object's rectangle acts as the window's caption: dragging it moves the window.
        public static void AddNCHitTest(GameObject gObj)
        {
            if (gObj != null && !_captionObjects.Contains(gObj))
            {
                _captionObjects.Add(gObj);
            }
        }

        public static void Release()
        {
            _captionObjects.Clear();
            OnCursorChange = null;
            OnApplicationCloseTerminateHandler = null;
            _hWnd = IntPtr.Zero;
        }

        // Called by WinMsgHandler's window procedure; returns the result to give instead of the default
        // procedure's, or null to pass the message on.
        internal static IntPtr? HandleMessage(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam)
        {
            switch (message)
            {
                case WM_SIZE:
                    if (OnWindowSizeChange != null)
                    {
                        OnWindowSizeChange();
                    }
                    break;
                case WM_CLOSE:
                    if (OnApplicationCloseTerminateHandler != null && OnApplicationCloseTerminateHandler())
                    {
                        return IntPtr.Zero;
                    }
                    break;
                case WM_SETCURSOR:
                    if (OnCursorChange != null)
                    {
                        OnCursorChange(HitTestCursor((int)(lParam.ToInt64() & 0xFFFF)));
                    }
                    break;
                case WM_DROPFILES:
                    DragFileManager.Instance.DropFiles(wParam);
                    return IntPtr.Zero;
                case WM_NCHITTEST:
                    if (IsOnCaption(hWnd, lParam))
                    {
                        return new IntPtr(HTCAPTION);
                    }
                    break;
            }
            return null;
        }

        private static LPCSTR HitTestCursor(int hitTest)
        {
            switch (hitTest)
            {
                case 10: case 11: return LPCSTR.IDC_SIZEWE;      // HTLEFT, HTRIGHT
                case 12: case 15: return LPCSTR.IDC_SIZENS;      // HTTOP, HTBOTTOM
                case 13: case 17: return LPCSTR.IDC_SIZENWSE;    // HTTOPLEFT, HTBOTTOMRIGHT
                case 14: case 16: return LPCSTR.IDC_SIZENESW;    // HTTOPRIGHT, HTBOTTOMLEFT
                default: return LPCSTR.IDC_ARROW;
            }
        }

        private static bool IsOnCaption(IntPtr hWnd, IntPtr lParam)
        {
            if (_captionObjects.Count == 0)
            {
                return false;
            }
            long value = lParam.ToInt64();
            POINT point = new POINT { x = (short)(value & 0xFFFF), y = (short)((value >> 16) & 0xFFFF) };
            ScreenToClient(hWnd, ref point);
            // Unity's screen origin is the bottom left corner.
            Vector2 screenPoint = new Vector2(point.x, Screen.height - point.y);
            for (int i = 0; i < _captionObjects.Count; i++)
            {
                GameObject obj = _captionObjects[i];
                RectTransform rect = obj != null ? obj.transform as RectTransform : null;
                if (rect != null && obj.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(rect, screenPoint))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
