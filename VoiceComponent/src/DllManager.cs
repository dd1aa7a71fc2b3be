/*
 * Keeps a process-wide cache of native libraries loaded through kernel32, keyed by the library
 * name without the .dll extension. LoadDll loads a library from a folder once and returns the
 * cached handle on later calls. GetDll looks up a handle, and CallDllFunc turns an export of a
 * cached library into a managed delegate of a type the caller chooses. UnLoadDll drops the cache
 * entry and frees the handle. GetDll, CallDllFunc and UnLoadDll only see libraries that LoadDll
 * put in the cache, so LoadDll has to come first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using System.IO;
namespace VoiceComponent
{
    public class DllManager
    {
        /// <summary>
        /// Maps the dllName given to LoadDll, such as "test", to its module handle. It is static,
        /// so every caller shares it, and each entry stays until UnLoadDll removes it.
        /// </summary>
        static Dictionary<string,IntPtr> _dllDic = new Dictionary<string,IntPtr>();
        
        /// <summary>
        /// 加载指定DLL
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        extern static IntPtr LoadLibrary(string path);

        /// <summary>
        /// 卸载指定dll
        /// </summary>
        /// <param name="lib"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll")]
        extern static bool FreeLibrary(IntPtr lib);

        /// <summary>
        /// 获取dll中方法地址
        /// </summary>
        /// <param name="lib"></param>
        /// <param name="funcName"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        extern static IntPtr GetProcAddress(IntPtr lib, string funcName);

        /// <summary>
        /// Adds a folder to the search path Windows uses to find DLLs, including the dependencies
        /// of a library being loaded.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        extern static bool SetDllDirectory(string dir);

        /// <summary>
        /// 加载Dll文件
        /// </summary>
        /// <param name="dllPath">"l://ste//sld/"</param>
        /// <param name="dllName">"test"</param>
        public static IntPtr LoadDll(string dllPath, string dllName)
        {
            IntPtr hModule = IntPtr.Zero;
            if (string.IsNullOrEmpty(dllPath) || string.IsNullOrEmpty(dllName))
                return hModule;

            // Set before LoadLibrary so that dependencies placed beside the requested DLL in
            // dllPath can be resolved during the load.
            SetDllDirectory(dllPath);
            string strLabel = " cls:DllManager func:LoadDll info:";
            // Example: dllPath "C:\libs" and dllName "test" give "C:\libs\test.dll".
            string dllFullPath = Path.Combine(dllPath, dllName + ".dll");
            UnityEngine.Debug.Log(string.Format("{0} dll fullPath {1}",  " ## Uni Output ##" + strLabel, dllFullPath));
            if (File.Exists(dllFullPath))
            {
                // The cache is checked by name only, so a name loaded once returns the stored
                // handle even when a different folder is passed later.
                if (!_dllDic.ContainsKey(dllName))
                {
                    //加载
                    hModule = LoadLibrary(dllFullPath);
                    // A failed load leaves hModule as IntPtr.Zero and caches nothing, so a later
                    // call tries the load again.
                    if (hModule != IntPtr.Zero)
                    {
                        UnityEngine.Debug.Log("## Uni Output ## " + "cls：DllManager" + " func: " + "LoadDll" + " info: " + "load lib " + dllFullPath);
                        _dllDic.Add(dllName, hModule);
                    }
                    else
                    {
                        Debug.Log("LoadLibrary Failed !! " + dllFullPath );
                    }
                }
                else
                {
                    hModule = _dllDic[dllName];
                }
            }
            else
            {
                UnityEngine.Debug.Log("LoadDll False:" + dllPath + ":" + dllName + dllFullPath);
            }
            // IntPtr.Zero here means empty arguments, a missing file or a failed LoadLibrary.
            return hModule;
        }
        /// <summary>
        /// 获取指定Dll
        /// </summary>
        /// <param name="dllName"></param>
        /// <returns></returns>
        public static IntPtr GetDll(string dllName)
        {
            IntPtr hModule = IntPtr.Zero;
            if (_dllDic != null)
            {
                // Unknown names give IntPtr.Zero instead of throwing.
                if (_dllDic.ContainsKey(dllName))
                {
                    hModule = _dllDic[dllName];
                }
            }
            return hModule;
        }
        /// <summary>
        /// 卸载dll文件
        /// </summary>
        /// <param name="dllName"></param>
        public static void UnLoadDll(string dllName)
        {
            // The handle is read before the entry is removed so it can still be freed afterwards.
            // An unknown name does nothing.
            IntPtr hModule = GetDll(dllName);
            if (_dllDic != null)
            {
                if (_dllDic.ContainsKey(dllName))
                {
                    _dllDic.Remove(dllName);
                }
            }
            if (hModule != IntPtr.Zero)
            {
                FreeLibrary(hModule);
            }
        }
         /// <summary>
        /// 调用方法
        /// </summary>
        /// <param name="dllName"></param>
        /// <param name="funcName"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Delegate CallDllFunc(string dllName, string funcName, Type t)
        {
            // Only libraries cached by LoadDll are searched. funcName is sent as an ANSI string
            // and, with ExactSpelling set, must match the export name exactly.
            IntPtr hModule = GetDll(dllName);
            if (hModule != IntPtr.Zero)
            {
                IntPtr proc = GetProcAddress(hModule, funcName);
                if (proc != IntPtr.Zero)
                {
                    // t must be a non-generic delegate type whose signature matches the native
                    // function.
                    return Marshal.GetDelegateForFunctionPointer(proc,t);
                }
                else
                {
                    int lastError = Marshal.GetLastWin32Error();
                }

            }
            // Null means the library is not cached or the export was not found.
            return null;
            
        }
    }

}
