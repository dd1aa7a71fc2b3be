/*
 * Wraps a native library named "ProcessPlugin", loaded from the Plugins folder under the Unity
 * data path, to start a process, find its window handle, close it and register a window callback.
 * Init loads the library and UnInit unloads it. Every wrapper relies on that library and fetches
 * its native function by name on each call. When a lookup yields null, the wrapper does nothing
 * and returns 0 or nothing. Strings for StartProcess are turned into zero-terminated bytes by
 * CreateProcess and converted to UTF-16 before the native call.
 */
using System;
using System.Runtime.InteropServices;
using CommonComponent;
using UnityEngine;

namespace VoiceComponent
{
    public class ExternalExePlugin
    {
        /// <summary>
        /// Native code calls back through this type, so whoever passes an instance must keep it
        /// referenced for as long as the native side may invoke it, or the garbage collector can
        /// reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnGetHwndDelegate(IntPtr hwnd);
        public delegate uint StartProcessDelegate(byte[] path, byte[] name, byte[] args);
        /// <summary>
        /// Init points this at the private StartProcess, so callers using the field get the same
        /// UTF-16 conversion as CreateProcess.
        /// </summary>
        public static StartProcessDelegate StartProcessFunc;
        public delegate void GetHwndByProcessIDDelegate(UInt32 processID, OnGetHwndDelegate callback);
        public delegate void CloseProcessDelegate(UInt32 handle, IntPtr hwnd);
        public delegate void RegisterWndDelegate(OnGetHwndDelegate callback);
        public static void Init()
        {
            string dllPath = string.Empty;
            // The trailing slash in "Plugins/" is kept, so the folder handed to DllManager ends
            // with a separator.
            dllPath = System.IO.Path.Combine(Application.dataPath, "Plugins/");
            // This name must match the one used in UnInit and in every CallDllFunc lookup below.
            DllManager.LoadDll(dllPath, "ProcessPlugin");
            StartProcessFunc = StartProcess;
        }

        public static void UnInit()
        {
            DllManager.UnLoadDll("ProcessPlugin");
        }

        /// <summary>
        /// Returns 0 when the native StartProcess can't be found; with the default empty args, the
        /// argument bytes are only the single terminating zero.
        /// </summary>
        public static UInt32 CreateProcess(string path, string name, string args = "")
        {
            UInt32 processID = 0;
            // Strings go through the system default code page first, each with a terminating zero;
            // StartProcess then re-encodes these bytes as UTF-16.
            byte[] exePathBytes = System.Text.Encoding.Default.GetBytes(path + "\0");
            byte[] exeNameBytes = System.Text.Encoding.Default.GetBytes(name + "\0");
            byte[] cmdArgBytes = System.Text.Encoding.Default.GetBytes(args + "\0");
            // Example: name "a.exe" becomes 6 bytes here, then 12 bytes after StartProcess
            // converts it to UTF-16, including a two-byte terminator.
            processID = StartProcess(exePathBytes, exeNameBytes, cmdArgBytes);
            return processID;
        }

        private static UInt32 StartProcess(byte[] path, byte[] name, byte[] args)
        {
            UInt32 processID = 0;
            // The function is looked up again on every call and not cached.
            StartProcessDelegate func = (StartProcessDelegate)DllManager.CallDllFunc("ProcessPlugin", "StartProcess", typeof(StartProcessDelegate));
            if (func != null)
            {
                // The native function receives UTF-16 bytes and only their address, so each
                // string ends with the zero that CreateProcess appended.
                path = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.Unicode, path);
                name = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.Unicode, name);
                args = System.Text.Encoding.Convert(System.Text.Encoding.Default, System.Text.Encoding.Unicode, args);
                processID = func(path, name, args);
            }
            return processID;
        }

        /// <summary>
        /// The handle comes back only through the callback, and not as a return value; if the
        /// native function is missing, the callback is never invoked.
        /// </summary>
        public static void GetHwndByProcessID(UInt32 processID, OnGetHwndDelegate callback)
        {
            GetHwndByProcessIDDelegate func = (GetHwndByProcessIDDelegate)DllManager.CallDllFunc("ProcessPlugin", "GetHwndByProcessID", typeof(GetHwndByProcessIDDelegate));
            if (func != null)
            {
                func(processID, callback);
            }
        }

        public static void CloseProcess(UInt32 pHandle, IntPtr hwnd)
        {
            CloseProcessDelegate func = (CloseProcessDelegate)DllManager.CallDllFunc("ProcessPlugin", "CloseProcess", typeof(CloseProcessDelegate));
            if (func != null)
            {
                func(pHandle, hwnd);
            }
        }

        /// <summary>
        /// The native export is named "RegisterHWNDCallback", which differs from this method's
        /// name.
        /// </summary>
        public static void RegisterHwnd(OnGetHwndDelegate callback)
        {
            RegisterWndDelegate func = (RegisterWndDelegate)DllManager.CallDllFunc("ProcessPlugin", "RegisterHWNDCallback", typeof(RegisterWndDelegate));
            if (func != null)
            {
                func(callback);
            }
        }

    }
}
