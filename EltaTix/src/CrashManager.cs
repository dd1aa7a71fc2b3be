/*
 * Native crash handling, crash reporting and restarting for a Unity application. CreateCrashFile
 * registers ApplicationCrashHandler with the native UnityWnd library along with the dump folder;
 * when the native side invokes it, the handler captures a managed stack trace and raises
 * OnApplicationCrash. Subscribers can then call UploadCrashFile, which writes a text report into
 * the dump folder and launches an external CrashCollector.exe with the product name, folder, OS
 * name and platform. Restart writes and runs a batch file, and ClearDumpDir deletes the dump
 * folder on a pool thread. All state sits on the single lazily created Instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.IO;
using ND3DPPTCommon;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace EltaTix
{
    internal class CrashManager
    {
        /// <summary>
        /// Defaults to a Dump folder beside the data folder, i.e. next to the executable's data
        /// directory.
        /// </summary>
        private string dumpDirectory = Application.dataPath + "/../Dump";

        /// <summary>
        /// Holding the marshalled delegate in a field keeps it reachable for as long as the
        /// singleton lives, so the function pointer handed to native code in CreateCrashFile still
        /// points at a live delegate when a crash occurs.
        /// </summary>
        private CrashCallbackDelagate crashCallBackHandler;

        #region Singleton
        internal static CrashManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once created, and the
                // inner check stops two threads that both saw null from each constructing an
                // instance.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new CrashManager();
                        }
                    }
                }
                return instance;
            }
        }

        private CrashManager()
        {
            // The delegate is built once here and reused for every registration.
            crashCallBackHandler = new CrashCallbackDelagate(ApplicationCrashHandler);
        }

        ~CrashManager()
        {
            crashCallBackHandler = null;
        }

        private static CrashManager instance = null;
        private static object locker = new object();
        #endregion

        private WeakEvent<EventHandler<CrashExceptionEventArgs>> weakEventOnApplicationCrash = new WeakEvent<EventHandler<CrashExceptionEventArgs>>();
        /// <summary>
        /// Subscriptions go into weakEventOnApplicationCrash rather than a plain delegate field,
        /// and ApplicationCrashHandler raises them through it.
        /// </summary>
        public event EventHandler<CrashExceptionEventArgs> OnApplicationCrash
        {
            add { weakEventOnApplicationCrash.Add(value); }
            remove { weakEventOnApplicationCrash.Remove(value); }
        }

        public string DumpDirectory
        {
            // Reading the property creates the folder when it is missing, so every caller sees an
            // existing directory; a null or empty value skips creation and is returned unchanged.
            get
            {
                if (!string.IsNullOrEmpty(dumpDirectory))
                {
                    if (!Directory.Exists(dumpDirectory))
                    {
                        Directory.CreateDirectory(dumpDirectory);
                    }
                }

                return dumpDirectory;
            }
            set
            {
                dumpDirectory = value;
            }
        }

        [DllImport("UnityWnd", EntryPoint = "ThrowExceptionTest")]
        public static extern void ThrowExceptionTest();

        [DllImport("UnityWnd", EntryPoint = "RegisterCrashHandle")]
        public static extern int RegisterCrashHandle(CrashCallbackDelagate func, String dumpDirectory);

        /// <summary>
        /// StdCall matches the calling convention the native library uses to call back into managed
        /// code; the int result goes back to the native caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int CrashCallbackDelagate();

        /// <summary>
        /// Invoked from native code on a crash. The trace comes from the thread running the
        /// callback. Exceptions are logged here rather than let out across the native boundary, and
        /// 0 is always returned.
        /// </summary>
        private int ApplicationCrashHandler()
        {
            try
            {
                StackTrace strackTrace = new StackTrace();

                CrashExceptionEventArgs crashExceptionEventArgs = new CrashExceptionEventArgs();
                crashExceptionEventArgs.StackTraceInfo = strackTrace.ToString();

                weakEventOnApplicationCrash.Raise(this, crashExceptionEventArgs);
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
            return 0;
        }

        private static string GetOSVersion()
        {
            string systemVersion = Environment.OSVersion.VersionString;
            // Keys on "major.minor"; for example Major 6, Minor 1 gives "6.1" and maps to
            // "Windows7". Any unlisted version keeps the full VersionString.
            switch (Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor)
            {
                case "5.0":
                    systemVersion = "Windows2000";
                    break;
                case "5.1":
                    systemVersion = "WindowsXP";
                    break;
                case "5.2":
                    systemVersion = "Windows2003";
                    break;
                case "6.0":
                    systemVersion = "Windows2008";
                    break;
                case "6.1":
                    systemVersion = "Windows7";
                    break;
                case "6.2":
                    systemVersion = "Windows8";
                    break;
                case "6.3":
                    systemVersion = "Windows8.1";
                    break;
                case "10.0":
                    systemVersion = "Windows10";
                    break;
            }
            return systemVersion;
        }

        /// <summary>
        /// Must run before a crash happens for the native side to know where to write dumps and
        /// which callback to invoke.
        /// </summary>
        public void CreateCrashFile()
        {
            if (!Directory.Exists(DumpDirectory))
            {
                Directory.CreateDirectory(DumpDirectory);
            }

            RegisterCrashHandle(crashCallBackHandler, DumpDirectory);
        }

        /// <summary>
        /// 上传崩溃文件
        /// </summary>
        /// <param name="carshStackTraceInfo">堆栈错误信息</param>
        /// <param name="crashDateTime">崩溃日期</param>
        /// <param name="inputFieldTxt">备注信息</param>
        public void UploadCrashFile(string carshStackTraceInfo, DateTime crashDateTime, string inputFieldTxt)
        {
            string rootFolder = Application.dataPath + "/../";

            // Hyphens stand in for colons in the time part because colons are not allowed in
            // Windows file names; two reports in the same second share a name, and the later one
            // overwrites the earlier.
            string carshDateTime = crashDateTime.ToString("yyyy-MM-dd HH-mm-ss");

            //创建crash文件
            string crashFile = Path.Combine(DumpDirectory, string.Format("{0}.txt", carshDateTime));
            string writeText = carshStackTraceInfo;
            // The remark is appended on its own line only when the user entered one; otherwise the
            // file holds just the stack trace.
            if (!string.IsNullOrEmpty(inputFieldTxt))
            {
                writeText = string.Format("{0}\r\nRemark:{1}", carshStackTraceInfo, inputFieldTxt);
            }

            LogHelper.Log(string.Format("Create crash file {0}", crashFile));

            File.WriteAllText(crashFile, writeText);

            //Crash日志采集器文件
            string crashCollectorFile = Path.Combine(rootFolder, "CrashCollector.exe");
            // Looks for the collector in the folder above the data folder first, then one level
            // higher.
            if (!File.Exists(crashCollectorFile))
            {
                crashCollectorFile = Path.Combine(rootFolder + "/../", "CrashCollector.exe");
            }

            if (File.Exists(crashCollectorFile))
            {
                //存在crash路径
                if (!string.IsNullOrEmpty(DumpDirectory))
                {
                    //根据Version文件读取版本名称
                    string version = rootFolder + "/YanYiVersion.dat";
                    string platform = "YanYi";
                    // The first line of the version file supplies the platform name only when the
                    // file has at least three lines and that line is non-empty; in every other
                    // case "YanYi" stays.
                    if (File.Exists(version))
                    {
                        string[] lines = File.ReadAllLines(version);
                        if (lines != null && lines.Length >= 3)
                        {
                            platform = string.IsNullOrEmpty(lines[0]) ? "YanYi" : lines[0];
                        }
                    }

                    try
                    {
                        LogHelper.Log(string.Format("Do upload crash file.DumpDirectory {0}", DumpDirectory));

                        // Each of the four values is wrapped in double quotes so paths or names
                        // containing spaces reach the collector as single arguments.
                        string arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
                                                    Application.productName,
                                                    DumpDirectory,
                                                    GetOSVersion(),
                                                    platform);
                        // Process.Start returns without waiting, so the collector runs
                        // independently of this process.
                        Process.Start(crashCollectorFile, arguments);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, "");
                    }
                }
            }
            else
            {
                LogHelper.Log(string.Format("UploadCrashFile CrashCollector not exist {0}", crashCollectorFile));
            }
        }

        /// <summary>
        /// 存储异常日志打包上传
        /// </summary>
        public void UploadCloseFile(string path)
        {
            string rootFolder = Application.dataPath;

            //Crash日志采集器文件
            string crashCollectorFile = Path.Combine(rootFolder, "CrashCollector.exe");
            if (!File.Exists(crashCollectorFile))
            {
                crashCollectorFile = Path.Combine(rootFolder + "/../", "CrashCollector.exe");
            }

            if (File.Exists(crashCollectorFile))
            {
                // A path that does not exist as a directory skips the launch silently.
                if (Directory.Exists(path))
                {
                    //根据Version文件读取版本名称
                    string version = rootFolder + "/YanYiVersion.dat";
                    string platform = "YanYi";
                    if (File.Exists(version))
                    {
                        string[] lines = File.ReadAllLines(version);
                        if (lines != null && lines.Length >= 3)
                        {
                            platform = string.IsNullOrEmpty(lines[0]) ? "YanYi" : lines[0];
                        }
                    }

                    try
                    {
                        string arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
                                                    Application.productName,
                                                    path,
                                                    GetOSVersion(),
                                                    platform);
                        Process.Start(crashCollectorFile, arguments);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.LogError(ex, "");
                    }
                }
            }
        }

        public void ClearDumpDir()
        {
            // Deletion runs on a thread-pool thread so a large dump folder does not block the
            // caller; failures are only logged.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    // Reading DumpDirectory recreates the folder if it is absent, so this check
                    // passes whenever the path is non-empty and the folder is then removed
                    // recursively.
                    if (Directory.Exists(DumpDirectory))
                    {
                        Directory.Delete(DumpDirectory, true);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex, "");
                }
            });
        }

        public void Restart()
        {
            try
            {
                string rootFolder = Application.dataPath + "/../";
                string batchFilePath = Path.Combine(rootFolder, "Restart.bat");
                //最好删除文件，否则很容易运行出错，而且不好查看
                if (File.Exists(batchFilePath))
                {
                    // Removing the old script first guarantees the new content fully replaces any
                    // earlier one.
                    File.Delete(batchFilePath);
                }

                // The script writes a small VBScript that sleeps 1000 ms, runs it through cscript
                // to pause, starts launcher.exe, and then deletes the VBScript. The pause gives
                // the current process time to exit before the launcher starts.
                string batchData = "@echo off\r\n                                        echo wscript.sleep 1000>Sleep.Vbs \r\n                                        @cscript sleep.vbs >nul\r\n                                        start launcher.exe\r\n                                        del /f /s /q sleep.vbs";

                LogHelper.Log(string.Format("Crash restart bat path {0}", batchFilePath));

                File.WriteAllText(batchFilePath, batchData);

                //启动.bat时确保exe是存在的
                string exe = Path.Combine(rootFolder, string.Format("{0}.exe", Application.productName));
                // The script only runs when "<productName>.exe" exists in the root folder, even
                // though the script itself starts launcher.exe.
                if (File.Exists(exe))
                {
                    // UseShellExecute must be false for the stream redirections to be allowed;
                    // together with CreateNoWindow, the batch file runs without a visible console.
                    var processInfo = new ProcessStartInfo(batchFilePath, string.Empty)
                    {
                        UseShellExecute = false,
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        CreateNoWindow = true,
                    };

                    Process.Start(processInfo);
                }
                else
                {
                    LogHelper.Log(string.Format("Can't find app: {0}", exe));
                }
                
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
        }
    }
}
