using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VoiceComponent;

namespace CommonComponent
{
    /// <summary>
    /// The user32 calls that find another process's windows and send them data.
    /// </summary>
    public static class Win32
    {
        public const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Every top-level window that the process with this ID owns, in the system's order.
        /// </summary>
        public static List<IntPtr> FinWindowHandleWithUD(uint processID)
        {
            List<IntPtr> handles = new List<IntPtr>();
            EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
            {
                uint id;
                GetWindowThreadProcessId(hWnd, out id);
                if (id == processID)
                {
                    handles.Add(hWnd);
                }
                return true;
            }, IntPtr.Zero);
            return handles;
        }
    }
}
