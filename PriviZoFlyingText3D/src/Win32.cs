/*
 * Finds the top-level window of the current process through user32 calls and caches its handle by
 * process id in a Hashtable. GetMainHwnd first returns the cached handle if IsWindow still accepts
 * it. Otherwise it enumerates all windows with EnumWindowsProc as the callback, which stores the
 * first parentless window owned by this process and stops the enumeration.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PriviZo.FlyingText3D
{
    internal class Win32
    {
        static Hashtable processWnd;

        static Win32()
        {
            processWnd = null;

            if (processWnd == null)
            {
                processWnd = new Hashtable();
            }
        }

        public static IntPtr GetMainHwnd()
        {
            IntPtr hwnd = IntPtr.Zero;
            UInt32 pid = (UInt32) Process.GetCurrentProcess().Id;
            object retObj = processWnd[pid];

            if (retObj != null)
            {
                hwnd = (IntPtr) retObj;
                if (hwnd != IntPtr.Zero && IsWindow(hwnd))
                {
                    return hwnd;
                }

                hwnd = IntPtr.Zero;
            }

            // EnumWindows returns false only when the callback stops it or when it fails. The
            // callback clears the last error before stopping, so a true result or a nonzero error
            // both mean no window was found, and IntPtr.Zero is returned.
            if (EnumWindows(new WNDENUMPROC(EnumWindowsProc), pid) || Marshal.GetLastWin32Error() != 0)
            {
                return hwnd;
            }

            retObj = processWnd[pid];
            if (retObj != null)
            {
                hwnd = (IntPtr) retObj;
            }

            return hwnd;
        }

        private static Boolean EnumWindowsProc(IntPtr hwnd, UInt32 lParam)
        {
            UInt32 pid = 0;

            // Only windows without a parent count, so child windows of this process are skipped.
            if (GetParent(hwnd) == IntPtr.Zero)
            {
                GetWindowThreadProcessId(hwnd, ref pid);
                if (pid == lParam)
                {
                    processWnd[pid] = hwnd;
                    // Clearing the error lets GetMainHwnd tell a deliberate stop from a failed
                    // enumeration.
                    SetLastError(0);
                    return false;
                }
            }

            return true;
        }

        public delegate Boolean WNDENUMPROC(IntPtr hwnd, UInt32 lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern Boolean EnumWindows(WNDENUMPROC lpEnumFunc, UInt32 lParam);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern UInt32 GetWindowThreadProcessId(IntPtr hWnd, ref UInt32 lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern Boolean IsWindow(IntPtr hWnd);

        [DllImport("kernel32.dll")]
        public static extern void SetLastError(UInt32 dwErrCode);
    }
}
