using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Runtime.InteropServices;

namespace PriviZo.TcpModule
{
    public class DllManager
    {
        private static Dictionary<string, IntPtr> _dllDic = new Dictionary<string, IntPtr>();

        [DllImport("kernel32.dll",CharSet = CharSet.Unicode,EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(string path);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        private static extern bool FreeLibrary(IntPtr lib);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, EntryPoint = "GetProcAddress", SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr lib, string funcName);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "SetDllDirectory")]
        private static extern bool SetDllDirectory(string dir);

        public static IntPtr LoadDll(string dllPath,string dllName)
        {
            IntPtr lib = IntPtr.Zero;
            if(string.IsNullOrEmpty(dllPath) || string.IsNullOrEmpty(dllName))
            {
                return lib;
            }

            SetDllDirectory(dllPath);

            string fulldllname = System.IO.Path.Combine(dllPath,dllName + ".dll");
            Debug.Log(" ## Uni Output ## cls:DllManager func:LoadDll info: dll fullPath " + fulldllname);
            if(System.IO.File.Exists(fulldllname))
            {
                if(!_dllDic.ContainsKey(dllName))
                {
                    lib = LoadLibrary(fulldllname);
    
                    if (lib != IntPtr.Zero)
                    {
                        Debug.Log("## Uni Output ## cls：DllManager func: LoadDll info: load lib " + fulldllname);
                        _dllDic.Add(dllName,lib);
                    }
                    else
                    {
                        Debug.Log("LoadLibrary Failed !! " + fulldllname);
                    }
                }
                else
                {
                    lib = _dllDic[dllName];
                }
            }
            else
            {
                Debug.Log("LoadDll False:" + dllPath + ":" + dllName + fulldllname);
            }   

            return lib;
        }

        public static IntPtr GetDll(string dllName)
        {
            IntPtr lib = IntPtr.Zero;
            if(_dllDic != null && _dllDic.ContainsKey(dllName))
            {
                lib = _dllDic[dllName];
            }
            return lib;
        }

        public static void UnLoadDll(string dllName)
        {
            IntPtr lib = GetDll(dllName);
            if(_dllDic != null && _dllDic.ContainsKey(dllName))
            {
                _dllDic.Remove(dllName);
            }
            if(lib != IntPtr.Zero)
            {
                FreeLibrary(lib);
            }
        }

        public static Delegate CallDllFunc(string dllName,string funcName,Type t)
        {
           IntPtr lib = GetDll(dllName);
           if(lib != IntPtr.Zero)
           {
               IntPtr ptr = GetProcAddress(lib,funcName);
               if( ptr != IntPtr.Zero)
               {
                   return Marshal.GetDelegateForFunctionPointer(ptr,t);
               }
               else
               {
                   Marshal.GetLastWin32Error();
               }
           }
           return null;
        }
    }

    public class ExternalExeHelper
    {
        public static uint StartExe(string path,string name,string args = "")
        {
            uint processID = 0;
            if(string.IsNullOrEmpty(path) || string.IsNullOrEmpty(name))
            {
                return processID;
            }

            processID = ExternalExePlugin.CreateProcess(path,name,args);
            
            return processID; 
        }

        public static void CloseExe(uint processID,IntPtr hwnd)
        {
            ExternalExePlugin.CloseProcess(processID,hwnd);
        }

        public static void CloseProcessByPort(int ipEntry)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();

            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;

            p.Start();

            p.StandardInput.WriteLine("netstat -ano");
            p.StandardInput.WriteLine("exit");

            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\s+",System.Text.RegularExpressions.RegexOptions.Compiled);
            string line =null;
            while((line = p.StandardOutput.ReadLine()) != null)
            {
                line = line.Trim();
                if(line.StartsWith("TCP",StringComparison.OrdinalIgnoreCase))
                {
                    line = reg.Replace(line,",");
                    string[] processInfo = line.Split(new char[]{','});
                    if(processInfo[1].EndsWith(string.Format(":{0}",ipEntry.ToString())) && int.Parse(processInfo[4]) != System.Diagnostics.Process.GetCurrentProcess().Id)
                    {
                        System.Diagnostics.Process process = System.Diagnostics.Process.GetProcessById(int.Parse(processInfo[4]));
                    
                        Debug.Log("## Uni Output ## cls: func: info: ");
                        process.Kill();
                        break;
                    }
                }
            }

            p.Close();
        }
    }

    //dll plugin
    public class ExternalExePlugin
    {

        public static ExternalExePlugin.StartProcessDelegate StartProcessFunc;

        public static void Init()
        {
            DllManager.LoadDll(System.IO.Path.Combine(UnityEngine.Application.dataPath,"Plugins/"),"ProcessPlugin");
            StartProcessFunc = StartProcess;      
        }

        public static void UnInit()
        {
            DllManager.UnLoadDll("ProcessPlugin");
        }

        public static uint CreateProcess(string path,string name,string args = "")
        {
            byte[] p =  System.Text.Encoding.Default.GetBytes(path);
            byte[] n = System.Text.Encoding.Default.GetBytes(name);
            byte[] a = System.Text.Encoding.Default.GetBytes(args);

            return StartProcess(p,n,a);
        }

        private static uint StartProcess(byte[] path,byte[] name,byte[] args)
        {
            uint ret = 0;
            ExternalExePlugin.StartProcessDelegate startProcess = (ExternalExePlugin.StartProcessDelegate)DllManager.CallDllFunc("ProcessPlugin","StartProcess",typeof(ExternalExePlugin.StartProcessDelegate));

            if(startProcess != null)
            {
                path = System.Text.Encoding.Unicode.GetBytes(System.Text.Encoding.Default.GetString(path) + "\0");
                name = System.Text.Encoding.Unicode.GetBytes(System.Text.Encoding.Default.GetString(name) + "\0");
                args = System.Text.Encoding.Unicode.GetBytes(System.Text.Encoding.Default.GetString(args) + "\0");
                ret = startProcess(path,name,args);
            }
            return ret;
        }

        public static void GetHwndByProcessID(uint processID,OnGetHwndDelegate callback)
        {
            ExternalExePlugin.GetHwndByProcessIDDelegate func = (ExternalExePlugin.GetHwndByProcessIDDelegate)DllManager.CallDllFunc("ProcessPlugin","GetHwndByProcessID",typeof(ExternalExePlugin.GetHwndByProcessIDDelegate));
            if (func != null)
            {
                func(processID,callback);
            }
        }

        public static void CloseProcess(uint pHandle,IntPtr hwnd)
        {
            ExternalExePlugin.CloseProcessDelegate func = (ExternalExePlugin.CloseProcessDelegate)DllManager.CallDllFunc("ProcessPlugin","CloseProcess",typeof(ExternalExePlugin.CloseProcessDelegate));
            if(func != null)
            {
                func(pHandle,hwnd);
            }
        }

        public static void RegisterHwnd(OnGetHwndDelegate callback)
        {
           ExternalExePlugin.RegisterWndDelegate func = (ExternalExePlugin.RegisterWndDelegate)DllManager.CallDllFunc("ProcessPlugin","RegisterHWNDCallback",typeof(ExternalExePlugin.RegisterWndDelegate));
            if (func != null)
            {
                func(callback);
            }
        }
        
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void OnGetHwndDelegate(IntPtr hwnd);

        public delegate void GetHwndByProcessIDDelegate(uint processID , ExternalExePlugin.OnGetHwndDelegate callback);

        public delegate void RegisterWndDelegate(OnGetHwndDelegate callback);
        
        public delegate void CloseProcessDelegate(uint handle,IntPtr hwnd);

        public delegate uint StartProcessDelegate(byte[] path ,byte[] name ,byte[] args);
    }

}
