/*
 * Opens or reuses an external log viewer for the application's log directory, and can terminate
 * it. StartLogViewer looks for a running viewer process and enumerates its top-level windows, then
 * their children, to find the viewer window by title. The match is stored in the static
 * existLogViewerWindowHandle, which both callbacks write. A window that is found is brought
 * forward and sent the log directory as a UTF-8 copy-data payload. Otherwise a new viewer process
 * is started with the directory as its argument.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using COPYDATASTRUCT = VoiceComponent.COPYDATASTRUCT;
using UnityEngine;
using System.Diagnostics;

namespace EltaTix {
    public class LogViewerHelper {

        /// <summary>
        /// Shared between StartLogViewer and the enumeration callbacks; it is reset to zero before
        /// each search so a handle from an earlier call is not reused.
        /// </summary>
        private static IntPtr existLogViewerWindowHandle = System.IntPtr.Zero;

        public static string GetLogViewerPath() {
            // Resolves to a LogViewer folder one level above Application.dataPath.
            return Application.dataPath + "/../LogViewer/LogInfoDemo.exe";
        }

        public static bool CheckLogViewerExist() {
            return File.Exists(GetLogViewerPath());
        }

        public static void StartLogViewer() {
            string logDirectory = LogHelper.GetLogDirectory();
            string logViewerExe = GetLogViewerPath();
            if (Directory.Exists(logDirectory) && CheckLogViewerExist()) { 
                try {
                    bool needStartLogViewer = true;
                    existLogViewerWindowHandle = System.IntPtr.Zero;
                    // Only the first matching process is searched; its id reaches the callbacks as
                    // the lParam of EnumWindows.
                    Process[] pptProcess = Process.GetProcessesByName("LogInfoDemo");
                    if(pptProcess != null && pptProcess.Length > 0) {
                        existLogViewerWindowHandle = System.IntPtr.Zero; 
                        WindowsAPI.EnumWindows(DoEnumWindowsProc, new System.IntPtr(pptProcess[0].Id));

                        if (LogViewerHelper.existLogViewerWindowHandle != System.IntPtr.Zero) {
                            WindowsAPI.SetFocus(LogViewerHelper.existLogViewerWindowHandle);     //指定窗口为激活状态
                            WindowsAPI.ShowWindow(LogViewerHelper.existLogViewerWindowHandle, 5);  //显示窗口
                            string saveDirectoryPath = logDirectory;
                            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(saveDirectoryPath);
                            COPYDATASTRUCT cpds = new COPYDATASTRUCT();
                            // The payload holds the directory bytes with no trailing terminator,
                            // and cbData is their exact count.
                            cpds.dwData = (IntPtr)2023;
                            cpds.cbData = bytes.Length;
                            cpds.lpData = Marshal.AllocHGlobal(bytes.Length);
                            Marshal.Copy(bytes, 0, cpds.lpData, bytes.Length);
                            WindowsAPI.SendMessage(LogViewerHelper.existLogViewerWindowHandle, 74, IntPtr.Zero, ref cpds);
                            needStartLogViewer = false;
                        }
                    }
                    
                    if (needStartLogViewer) {
                        // The switch and path are wrapped in one pair of quotes, so a directory
                        // containing spaces stays a single argument.
                        String args = "\"" + "--user--data-dir=" + logDirectory + "\"";
                        Process.Start(logViewerExe, args);
                    }
                }
                catch (Exception ex) {
                    LogHelper.LogError(ex, "");
                }
            }
        }
        public static void CloseLogViewer() {  
            // Kills every process with the viewer's name, including ones not started here; does
            // nothing when none are running.
            Process[] closeWindowList = Process.GetProcessesByName("LogInfoDemo");
            if (closeWindowList != null && closeWindowList.Length > 0) {
                for (int i = 0; i < closeWindowList.Length; i++)
                {
                    Process closeWindow = closeWindowList[i];
                    closeWindow.Kill();
                }
            }

        }


        /// <summary>
        /// 枚举窗口回调
        /// </summary>
        /// <param name="hWnd">窗口句柄</param>
        /// <param name="lParam">参数</param>
        /// <returns>找到目标窗口返回False,否则返回True</returns>
        private static bool DoEnumWindowsProc(IntPtr hWnd, IntPtr lParam) {
            long proId = 0;
            
            // Fills proId with the process that owns hWnd, which is then compared with the id
            // passed through lParam.
            WindowsAPI.GetWindowThreadProcessId(hWnd, ref proId);
            if ((int)lParam == proId) {
                StringBuilder title = new StringBuilder();
                title.Length = 256;
                WindowsAPI.GetWindowText(hWnd, title, 256);
                // Returning false stops EnumWindows once the titled window is found; any other
                // window of the same process has its children searched instead.
                if (title.ToString().Equals("LogDemoWnd")) {
                    existLogViewerWindowHandle = hWnd;
                    return false;
                } else {
                    WindowsAPI.EnumChildWindows(hWnd, new WindowsAPI.EnumChildWindow(DoEnumChildWindowProc), lParam);
                }
            }
            // True keeps the enumeration going, including after a child search has already found
            // and stored a match.
            return true;
        }

        /// <summary>
        /// 枚举子窗口句柄回调
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        private static bool DoEnumChildWindowProc(System.IntPtr hWnd, System.IntPtr lParam) {
            // Called for each child window; it returns false on the first child titled
            // "LogDemoWnd" to stop the child search.
            bool result = true;
            StringBuilder title = new StringBuilder();
            title.Length = 256;
            WindowsAPI.GetWindowText(hWnd, title, 256);
            if (title.ToString().Equals("LogDemoWnd")) {
                existLogViewerWindowHandle = hWnd;
                result = false;
            }
            return result;
        }
    }

}
