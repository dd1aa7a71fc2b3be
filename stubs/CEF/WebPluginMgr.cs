// Stand-in for the Chromium embedding (CEF web plugin): the browser process manager. No browser is
// started; it records that the host was set up so web components may open pages.
using System;
using UnityEngine;

namespace CEF
{
    public static class WebPluginMgr
    {
        public static bool UninitializeSelf_On_ApplicationQuit;
        public static bool DefaultReleaseWindowProcInUnityEditorOnApplicationQuit = true;

        internal static bool Initialized;

        public static void Init(IntPtr hwnd, string webkitPath, string cefPath, string packagePath, bool debug)
        {
            Initialized = true;
            Debug.Log("[CEF] browser host set up: " + cefPath);
        }

        public static void Release()
        {
            Initialized = false;
        }
    }
}
