using System;
using CEF;
using UnityEngine;

namespace RallaTor.Scripts.Patch
{
    /// <summary>
    /// Sets up the embedded browser the third-party login pages open in, once per process, from
    /// the CefTools folder beside the application's data.
    /// </summary>
    public static class CefHelper
    {
        private static bool _initialized;

        public static void InitializeCef()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            string webkitPath = Application.dataPath + "/../CefTools/CefWebKit/";
            WebPluginMgr.Init(IntPtr.Zero, webkitPath, webkitPath + "CoursePlayer", Application.dataPath + "/../CefTools/Package", false);
        }
    }
}
