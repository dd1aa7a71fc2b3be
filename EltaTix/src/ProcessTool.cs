/*
 * Static Windows helpers that find a presentation program's executable through registry keys or a
 * running process, and launch a program with a file argument. The PowerPoint lookup tries the App
 * Paths key under LocalMachine first, then several ClassesRoot keys. The WPS lookup checks for a
 * running WPP process, then a ClassesRoot open command, and derives wpp.exe from wps.exe. Every
 * lookup returns string.Empty on failure, and callers test for that value.
 */
using System.Diagnostics;
using UnityEngine;
using System.IO;
using PriviZo.Clipboard;
using Debug = UnityEngine.Debug;

namespace EltaTix
{
    class ProcessTool
    {


        /// <summary>
        /// 通过本地注册表信息获取MSPPT软件的路径
        /// </summary>
        /// <returns></returns>
        public static string GetMSPPTByLoalMachine()
        {
            try
            {

                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Powerpnt.exe");
                if (localMachine != null && localMachine.GetValue("Path") != null)
                {
                    string microsoftPTPPath = localMachine.GetValue("Path").ToString();
                    string filename = microsoftPTPPath + "POWERPNT.exe";
                    localMachine.Close();
                    if (File.Exists(filename))
                    {
                        return filename;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
            return string.Empty;
        }
        /// <summary>
        /// 通过ppt默认打开程序的地方获取ppt路径
        /// </summary>
        /// <returns></returns>
        public static string GetMSPPTByRegister()
        {
            string filePath = string.Empty;

            try
            {
                Microsoft.Win32.RegistryKey classesRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"MSPowerPoint\protocol\StdFileEditing\server");
                if (classesRoot != null && classesRoot.GetValue(".ksobak") != null)
                {
                    filePath = classesRoot.GetValue(".ksobak").ToString();
                    classesRoot.Close();
                }
                else
                {
                    string[] strings = new string[] { @"MSToolbar\MSPPT", @"PowerPoint\DefaultIcon", @"ms-powerpoint\DefaultIcon" };
                    foreach (string strr in strings)
                    {
                        Microsoft.Win32.RegistryKey classesRoot2 = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(strr);
                        if (classesRoot2 != null && classesRoot2.GetValue("") != null)
                        {

                            filePath = classesRoot2.GetValue("").ToString();
                            int index = filePath.IndexOf(",");
                            if (index != filePath.Length && index != -1)
                            {
                                filePath = filePath.Substring(0, index);
                            }
                            classesRoot2.Close();
                            break;
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {

                LogHelper.LogError(ex, "");
            }
            if (!File.Exists(filePath))
            {
                filePath = string.Empty;
            }

            return filePath;

        }

        //判断电脑是否安装MSPPT
        public static bool IsInstallMSPPT()
        {
            string path = GetMSPPTByLoalMachine();
            if (path == "" || path.Equals(string.Empty))
            {
                path = GetMSPPTByRegister();
            }
            LogHelper.Log("IsInstallMSPPT-path:" + path);
            if (path == "" || path.Equals(string.Empty))
                return false;

            return true;
        }

        //获取安装PPT的路径
        public static string GetInstallMSPPT()
        {
            string path = GetMSPPTByLoalMachine();
            if (path == "" || path.Equals(string.Empty))
            {
                path = GetMSPPTByRegister();
            }
            LogHelper.Log("IsInstallMSPPT-path:" + path);
            if (path == "" || path.Equals(string.Empty))
                return string.Empty;

            return path;
        }

        /// <summary>
        /// Upper-cases each process name, so a process named wpp in any letter case matches. It
        /// returns "WPP" rather than a path, or string.Empty if none is running.
        /// </summary>
        public static string GetWPSProcess()
        {
            try
            {
                Process[] pro = Process.GetProcesses();
                foreach (Process p in pro)
                {
                    string processName = p.ProcessName.ToUpper();
                    if (processName != "" && processName.Equals("WPP"))
                    {
                        return processName;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Cuts the executable path out of the open command. For a value such as "X\wps.exe" "%1",
        /// the %1 sits four characters after the path's first character. So Substring(1, index - 4)
        /// skips the opening quote and returns exactly X\wps.exe. Any other layout yields a
        /// different slice, which is then rejected by File.Exists.
        /// </summary>
        public static string GetWPSByRegister()
        {
            try
            {
                Microsoft.Win32.RegistryKey classesRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"Applications\wps.exe\shell\open\command\");
                if (classesRoot != null && classesRoot.GetValue("") != null)
                {
                    string path = classesRoot.GetValue("").ToString();
                    if (path.Equals(string.Empty))
                    {
                        return string.Empty;
                    }
                    int index = path.IndexOf("%1");
                    if (index != path.Length && index != -1)
                    {
                        path = path.Substring(1, index - 4);
                        classesRoot.Close();
                        if (File.Exists(path))
                        {
                            return path;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex, "");
            }
            return string.Empty;
        }

        /// <summary>
        /// Replaces everything from the first "wps.exe" onward with "wpp.exe", which locates the
        /// sibling executable in the same folder. The match is case-sensitive, so a path written in
        /// upper case returns string.Empty.
        /// </summary>
        public static string GetWPPByRegister()
        {
            string path = GetWPSByRegister();
            int index = path.IndexOf("wps.exe");
            if (index != path.Length && index != -1)
            {
                path = path.Substring(0, index);
                path += "wpp.exe";
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return string.Empty;
        }


        //判断电脑是否安装WPS
        public static bool IsInstallWps()
        {
            bool isInstall = false;
            string path = GetWPSProcess();
            if (path.Equals(string.Empty))
            {
                string wpsPath = GetWPSByRegister();
                LogHelper.Log("StartProcessByToast-wpp:" + wpsPath);
                if (!wpsPath.Equals(string.Empty))
                {
                    isInstall = true;
                }
            }
            else
            {
                isInstall = true;
            }
            return isInstall;
        }
        /// <summary>
        /// 启动进程
        /// </summary>
        /// <param name="processName">启动的那个进程？</param>
        /// <param name="filePath">打开的文件路径</param>
        /// <returns></returns>
        public static bool StartProcess(string processName, string filePath)
        {
            bool isStarted = false;
            try
            {
                string path = Path.GetFullPath(filePath);
                path = "\"" + path + "\"";
                LogHelper.Log("arguments:" + path);
                LogHelper.Log("processName:" + processName);
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = processName;
                processStartInfo.Arguments = path;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.Verb = "runas";
                processStartInfo.ErrorDialog = false;

                Process.Start(processStartInfo);
               
                isStarted = true;
            }
            catch (System.Exception ex)
            {
                LogHelper.LogError(ex, "");
                UnityEngine.Debug.LogError(string.Format("StartProcess - Name:{0}, File:{1}", processName, filePath));
                isStarted = false;
            }
            return isStarted;
        }
    }

}
