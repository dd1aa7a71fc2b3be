// Stand-in for the Chromium embedding (CEF web plugin): the browser process manager. No browser process
// is started or stopped; setting up only logs the paths.
using System;
using UnityEngine;

namespace CEF
{
    public static class WebPluginMgr
    {
        public static bool UninitializeSelf_On_ApplicationQuit;
        public static bool DefaultReleaseWindowProcInUnityEditorOnApplicationQuit = true;

        public static void Init(IntPtr hwnd, string webkitPath, string cefPath, string packagePath, bool debug)
        {
            Debug.Log("[CEF] browser host set up: " + cefPath);
        }

        public static void Release()
        {
        }
    }
}
