/*
 * Wraps the native render library in static methods that look up each export by name through
 * DllManager and call it with UTF-16 text arguments. Load and UnLoad bracket the library's
 * presence, with Load only acting on Windows. Every other wrapper resolves its export anew on each
 * call. The wrappers that touch the library catch and log exceptions and return false or an empty
 * string, so a missing export or a failed call does not throw to the caller. Async task creators
 * hand a managed callback to native code and park it in callbackDic until RemoveCallback drops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Common;
using UnityEngine;

namespace SylaTec.LO
{
    public class RenderSdkApi
    {
        /// <summary>
        /// The same name is the module name given to LoadDll and UnLoadDll and the key for every
        /// export lookup.
        /// </summary>
        private static readonly string DllName = "RenderSdkToCSharp_u";

        /// <summary>
        /// Holds each callback delegate passed to native code, keyed by the caller's uuid. This
        /// keeps it reachable, so the garbage collector cannot collect it while native code may
        /// still call it. Entries are removed on the main thread, where the callback hands its work.
        /// </summary>
        private static readonly Dictionary<string, RenderTaskCallbackDelegate> callbackDic =new Dictionary<string, RenderTaskCallbackDelegate>();

        /// <summary>
        /// Cdecl tells the runtime how native code invokes the pointer made from this delegate. No
        /// CharSet is given, so result gets the default string marshalling.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RenderTaskCallbackDelegate(string result);

        #region dll导出函数外部声明

        /// <summary>
        /// These delegate signatures must match the native exports exactly. All text goes in as
        /// zero-ended UTF-16 byte arrays, which the library reads up to the zero.
        /// </summary>
        private delegate bool SetLogDirectoryDelegate(byte[] path);

        /// <summary>
        /// The default null is never used here, because Init always passes the encoded directory.
        /// </summary>
        private delegate bool InitDelegate(byte[] apppath = null);

        private delegate IntPtr SyncCreateRenderTaskBySourceDelegate(byte[] source, byte[] width, byte[] height);

        private delegate IntPtr ASyncCreateRenderPNGTaskBySourceDelegate(byte[] source,byte[] outPath, RenderTaskCallbackDelegate callback, byte[] width, byte[] height, byte[] zoomRate,byte[] objectType);
        
        /// <summary>
        /// Six-argument SVG form with an output path and an object type, used by
        /// ASyncCreateRenderTaskBySource_SVG.
        /// </summary>
        private delegate IntPtr ASyncCreateRenderSVGTaskBySourceDelegate(byte[] source, byte[] outPath, RenderTaskCallbackDelegate callback, byte[] width, byte[] height,byte[] objectType);

        /// <summary>
        /// Four-argument form with no output path, used by ASyncCreateRenderTaskBySource. Its name
        /// differs from the one above only in letter case.
        /// </summary>
        private delegate IntPtr ASyncCreateRenderSvgTaskBySourceDelegate(byte[] source, RenderTaskCallbackDelegate callback, byte[] width, byte[] height);

        private delegate bool UnInitDelegate();

        private delegate bool StopAsyncTaskDelegate();

        #endregion

        public static void Load()
        {
            try
            {
                string path = string.Empty;
                // The editor loads the library from the plugin folder inside the project's assets.
                // A built player loads it from the Plugins folder under its data directory.
                if (Application.isEditor)
                {
                    path = Path.Combine(Application.dataPath, "Plugins/ThirdPlugins/PPTParse/x86_64");
                }
                else
                {
                    path = Path.Combine(Application.dataPath, "Plugins");
                }

                // Off Windows nothing is loaded here.
                if (PlatformUtility.IsWindows)
                {
                    DllManager.LoadDll(path, DllName );
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:Load Info:{0}", e);
            }
        }

        /// <summary>
        /// Points the library's log output at path. Returns the native flag, or false without
        /// logging when the path is empty, the export is missing or the call throws.
        /// </summary>
        public static bool SetLogDirectory(string path)
        {
            bool res = false;
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    var target = DllManager.CallDllFunc(DllName , "SetLogDirectory",
                        typeof(SetLogDirectoryDelegate));
                    if (target != null)
                    {
                        // For example "logs" becomes 10 bytes: four characters plus the
                        // terminator, at two bytes each.
                        var bytePath = System.Text.Encoding.Unicode.GetBytes(path + "\0");
                        res = ((SetLogDirectoryDelegate)target)(bytePath);
                        Debug.LogFormat("## Uni Log ## Cls:RenderSdkApi Func:SetLogDirectory Path:{0} Info:{1}", path,
                            GetResultDesc(res));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:SetLogDirectory Info:{0}", e);
            }

            return res;
        }

        public static bool Init(string appDir)
        {
            bool res = false;
            try
            {
                // The directory must exist on disk; otherwise the native Init is not attempted and
                // false is returned.
                if (!string.IsNullOrEmpty(appDir) && Directory.Exists(appDir))
                {
                    var target = DllManager.CallDllFunc(DllName , "Init",
                        typeof(InitDelegate));
                    if (target != null)
                    {
                        var bdir = System.Text.Encoding.Unicode.GetBytes(appDir + "\0");
                        res = ((InitDelegate)target)(bdir);
                        Debug.LogFormat("## Uni Log ## Cls:RenderSdkApi Func:Init AppDir:{0} Info:{1}",  appDir, GetResultDesc(res));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:Init Info:{0}", e);
            }

            return res;
        }

        /// <summary>
        /// Blocks until the export returns a task id. An empty source, a missing export or an
        /// exception gives an empty string.
        /// </summary>
        public static string SyncCreateRenderTaskBySource(string source, float width, float height)
        {
            string resGuid = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(source))
                {
                    var target = DllManager.CallDllFunc(DllName , "CreateRenderTaskSyncBySource",
                        typeof(SyncCreateRenderTaskBySourceDelegate));

                    if (target != null)
                    {
                        var byteSource = System.Text.Encoding.Unicode.GetBytes(source + "\0");
                        // Sizes travel as text from float.ToString(), so 1920f is sent as "1920".
                        var byteWidth = System.Text.Encoding.Unicode.GetBytes(width.ToString() + "\0");
                        var byteHeight = System.Text.Encoding.Unicode.GetBytes(height.ToString() + "\0");

                        IntPtr guidPtr =
                            ((SyncCreateRenderTaskBySourceDelegate)target)(byteSource, byteWidth, byteHeight);
                        // Copies the UTF-16 text at the pointer, up to its terminator, into a
                        // managed string; a zero pointer gives null.
                        resGuid = Marshal.PtrToStringUni(guidPtr);
                        Debug.Log("## Uni Log ## Cls:RenderSdkApi Func:CreateRenderTaskSyncBySource Info:Success");
                    }
                }
            }
            catch (Exception e)
            {
                // Cleared so that a value read before a later failing step, such as the log call,
                // is not returned.
                resGuid = string.Empty;
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:CreateRenderTaskSyncBySoucre Info:{0}", e);
            }

            return resGuid;
        }

        /// <summary>
        /// Calls the native export "CreateRenderTaskASyncBySource" with the four-argument SVG
        /// delegate. This callback is stored in callbackDic under the returned task id, and the
        /// caller removes it with RemoveCallback.
        /// </summary>
        public static string ASyncCreateRenderTaskBySource(string source, RenderTaskCallbackDelegate callback,
            float width, float height)
        {
            string resGuid = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(source))
                {
                    var target = DllManager.CallDllFunc(DllName , "CreateRenderTaskASyncBySource",
                        typeof(ASyncCreateRenderSvgTaskBySourceDelegate));
                    if (target != null)
                    {
                        var byteSource = System.Text.Encoding.Unicode.GetBytes(source + "\0");
                        var byteWidth = System.Text.Encoding.Unicode.GetBytes(width.ToString() + "\0");
                        var byteHeight = System.Text.Encoding.Unicode.GetBytes(height.ToString() + "\0");

                        IntPtr guidPtr = ((ASyncCreateRenderSvgTaskBySourceDelegate)target)(byteSource, callback, byteWidth, byteHeight);
                        resGuid = Marshal.PtrToStringUni(guidPtr);
                        // The delegate is stored only under a non-empty id; with no id it is not
                        // retained once this method returns.
                        if (!string.IsNullOrEmpty(resGuid))
                        {
                            AddCallback(resGuid, callback);
                        }
                        Debug.LogFormat("## Uni Log ## Cls:RenderSdkApi Func:ASyncCreateRenderTaskBySource Guid:{0} Info:Success", resGuid);
                    }
                }
            }
            catch (Exception e)
            {
                resGuid = string.Empty;
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:ASyncCreateRenderTaskBySource Info:{0}",
                    e);
            }

            return resGuid;
        }

        /// <summary>
        /// The callback is stored under the caller's uuid before the export is even looked up, so
        /// the caller knows the key for RemoveCallback whatever id the library returns. It stays in
        /// callbackDic until RemoveCallback is called with that uuid.
        /// </summary>
        public static string ASyncCreateRenderTaskBySource_PNG(string uuid, string source,string outPath, RenderTaskCallbackDelegate callback,
            float width, float height, float zoomRate,string objectType)
        {
            string resGuid = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(source))
                {
                    // A null uuid throws here, inside the try, so the method logs and returns an
                    // empty string without calling native code.
                    AddCallback(uuid, callback);
                    var target = DllManager.CallDllFunc(DllName , "CreateRenderTaskASyncBySource_PNG",
                        typeof(ASyncCreateRenderPNGTaskBySourceDelegate));
                    if (target != null)
                    {
                        var byteSource = System.Text.Encoding.Unicode.GetBytes(source + "\0");
                        var byteOutPath = System.Text.Encoding.Unicode.GetBytes(outPath + "\0"); // zero-ended: the library reads the path up to it
                        var byteWidth = System.Text.Encoding.Unicode.GetBytes(width.ToString() + "\0");
                        var byteHeight = System.Text.Encoding.Unicode.GetBytes(height.ToString() + "\0");
                        // Zoom also goes as text, so the default 1.0f arrives as "1".
                        var byteZoomRate = System.Text.Encoding.Unicode.GetBytes(zoomRate.ToString() + "\0");
                        // A null objectType concatenates as the empty string, so only the
                        // terminator is sent.
                        var byteObjectType = System.Text.Encoding.Unicode.GetBytes(objectType + "\0");

                        IntPtr guidPtr = ((ASyncCreateRenderPNGTaskBySourceDelegate)target)(byteSource, byteOutPath, callback, byteWidth, byteHeight, byteZoomRate,byteObjectType);
                        resGuid = Marshal.PtrToStringUni(guidPtr);
                        Debug.LogFormat("## Uni Log ## Cls:RenderSdkApi Func:ASyncCreateRenderTaskBySource_PNG Guid:{0} Info:Success", resGuid);
                    }
                }
            }
            catch (Exception e)
            {
                resGuid = string.Empty;
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:ASyncCreateRenderTaskBySource_PNG Info:{0}", e);
            }

            return resGuid;
        }

        /// <summary>
        /// Called on the main thread once a callback has fired. A missing uuid is ignored, but a
        /// null uuid throws ArgumentNullException, because this call sits outside any try.
        /// </summary>
        public static void RemoveCallback(string uuid)
        {
            callbackDic.Remove(uuid);
        }

        private static void AddCallback(string uuid,RenderTaskCallbackDelegate callback)
        {
            // The indexer overwrites, so reusing a uuid replaces the delegate held under it
            // before.
            callbackDic[uuid] = callback;
        }


        /// <summary>
        /// Mirrors the PNG method but has no zoom rate. The callback is stored under uuid first,
        /// and the returned id is only logged and passed back.
        /// </summary>
        public static string ASyncCreateRenderTaskBySource_SVG(string uuid, string source, string outPath,
            RenderTaskCallbackDelegate callback, float width, float height,string objectType)
        {
            string resGuid = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(source))
                {
                    AddCallback(uuid, callback);
                    var target = DllManager.CallDllFunc(DllName , "CreateRenderTaskASyncBySource_SVG",
                        typeof(ASyncCreateRenderSVGTaskBySourceDelegate));
                    if (target != null)
                    {
                        var byteSource = System.Text.Encoding.Unicode.GetBytes(source + "\0");
                        var byteOutPath = System.Text.Encoding.Unicode.GetBytes(outPath + "\0"); // zero-ended: the library reads the path up to it
                        var byteWidth = System.Text.Encoding.Unicode.GetBytes(width.ToString() + "\0");
                        var byteHeight = System.Text.Encoding.Unicode.GetBytes(height.ToString() + "\0");
                        var byteObjectType = System.Text.Encoding.Unicode.GetBytes(objectType + "\0");
                        IntPtr guidPtr = ((ASyncCreateRenderSVGTaskBySourceDelegate)target)(byteSource, byteOutPath, callback, byteWidth, byteHeight,byteObjectType);
                        resGuid = Marshal.PtrToStringUni(guidPtr);
                        Debug.LogFormat("## Uni Log ## Cls:RenderSdkApi Func:ASyncCreateRenderTaskBySource_SVG Guid:{0} Info:Success", resGuid);
                    }
                }
            }
            catch (Exception e)
            {
                resGuid = string.Empty;
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:ASyncCreateRenderTaskBySource_SVG Info:{0}",
                    e);
            }

            return resGuid;
        }

        /// <summary>
        /// Takes no task id. Returns false when the export cannot be found or the call throws.
        /// </summary>
        public static bool StopAsyncTask()
        {
            bool res = false;
            try
            {
                var target = DllManager.CallDllFunc(DllName , "StopASyncTask",
                    typeof(StopAsyncTaskDelegate));
                if (target != null)
                {
                    res = ((StopAsyncTaskDelegate)target)();
                }
            }
            catch (Exception e)
            {
                res = false;
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:StopAsyncTask Info:{0}", e);
            }

            return res;
        }

        /// <summary>
        /// Calls the export with no arguments. Returns false when it cannot be found or throws.
        /// </summary>
        public static bool UnInit()
        {
            bool res = false;
            try
            {
                var target = DllManager.CallDllFunc(DllName , "UnInit", typeof(UnInitDelegate));
                if (target != null)
                {
                    res = ((UnInitDelegate)target)();
                    Debug.Log("## Uni Log ## Cls:RenderSdkApi Func:UnInit Info:Success");
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:UnInit Info:{0}", e);
            }

            return res;
        }

        public static void UnLoad()
        {
            try
            {
                // Exceptions from unloading are logged rather than rethrown, so code after this
                // call still runs.
                DllManager.UnLoadDll(DllName);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("## Uni Error ## Cls:RenderSdkApi Func:UnLoad Info:{0}", e);
            }
        }

        /// <summary>
        /// Maps the native flag to the word used in the log lines.
        /// </summary>
        private static string GetResultDesc(bool res)
        {
            if (!res)
            {
                return "Fail";
            }

            return "Success";
        }
    }
}
