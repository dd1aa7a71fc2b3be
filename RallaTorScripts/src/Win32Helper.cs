/*
 * Wraps Win32 calls for a Windows build of the Unity app: finding the window handle of a process
 * and showing the standard open and save file dialogs. FindWindowHandle enumerates top-level
 * windows and passes the process id through lParam. The callbacks store a match in the static
 * hSearchWnd, which the method resets before the scan and returns after it, giving IntPtr.Zero
 * when nothing matches.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using System.Security.Policy;
using OpenFileName = ValsaRo.OpenFileName;

namespace RallaTor.Scripts
{
    class Win32Helper
    {
        // 获取窗口的handle
        static IntPtr hSearchWnd = IntPtr.Zero;

        [DllImport("user32.dll")]
        static extern int EnumWindows(
             EnumWindowsProc ewp, IntPtr lParam);
        delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern int EnumChildWindows(IntPtr WinHandle, EnumChildWindow ecw, IntPtr lParam);
        delegate bool EnumChildWindow(IntPtr WindowHandle, IntPtr lParam);
        [DllImport("user32.dll")]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        static extern int GetWindowText(IntPtr WinHandle, StringBuilder Title, int size);

        static public IntPtr FindWindowHandle(uint dwPid)
        {
            hSearchWnd = IntPtr.Zero;
            EnumWindows(new EnumWindowsProc(_EnumWindowsProc), new IntPtr(dwPid));

            return hSearchWnd;
        }
        private static bool _EnumWindowsProc(IntPtr hWnd, IntPtr lParam)
        {
            uint dwProcessID = 0;
            GetWindowThreadProcessId(hWnd, ref dwProcessID);
            // lParam carries the pid from FindWindowHandle, so only that process's windows are
            // inspected.
            if (lParam == (IntPtr)dwProcessID)
            {
                StringBuilder str = new StringBuilder();
                str.Length = 256;
                GetWindowText(hWnd, str, 256);
                // In a Windows player, a top-level window titled with the product name is taken at
                // once, and returning false stops the enumeration.
                if(Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    if (str.ToString().Equals(Application.productName))
                    {
                        hSearchWnd = hWnd;
                        return false;
                    }
                }
                // Otherwise its child windows are searched. A child match stops only that child
                // scan, so later top-level windows of the process are still visited and can
                // overwrite hSearchWnd.
                EnumChildWindows(hWnd, new EnumChildWindow(_EnumChildProc), lParam);
            }
            return true;
        }
        static private bool _EnumChildProc(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder str = new StringBuilder();
            str.Length = 256;
            GetWindowText(hWnd, str, 256);
            // In the editor, the game view is a child window whose title contains GameView; in a
            // player, the title must equal the product name exactly.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (str.ToString().Contains("GameView"))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (str.ToString().Equals(Application.productName))
                {
                    hSearchWnd = hWnd;
                    return false;
                }
            }
            return true;
        }

        [DllImport("Comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
        public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

        [DllImport("Comdlg32.dll", CharSet = CharSet.Auto, SetLastError = true, ThrowOnUnmappableChar = true)]
        public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);

        /// <summary>
        /// Returns true when the user confirms a file, and the dialog writes the choice back into
        /// ofn, which is marshaled in both directions.
        /// </summary>
        public static bool GetOFN([In, Out] OpenFileName ofn)
        {
            return GetOpenFileName(ofn);
        }

        public static bool GetSFN([In, Out] OpenFileName ofn)
        {
            return GetSaveFileName(ofn);
        }
    }
}
