// Stand-in for the Android app (its Java activity) that the mobile shell was built into: the methods of
// the player's currentActivity that the AndroidSender of EltaTix/ and ValsaRo/ call, by name. The app's assets are the
// StreamingAssets folder, as a Unity Android build packs them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AndroidActivityStandIn
    {
        private const string PlayerClassName = "com.unity3d.player.UnityPlayer";

        // The shortcut ids the app was asked to put on the home screen (this host has none).
        public static readonly List<string> Shortcuts = new List<string>();

        internal static object PlayerClass(string className)
        {
            if (className != PlayerClassName)
                throw new PlatformNotSupportedException("No Java class " + className + " on this host");
            return new UnityPlayerClass();
        }

        private class UnityPlayerClass
        {
            public static AndroidActivityStandIn currentActivity { get { return new AndroidActivityStandIn(); } }
        }

        // Copies the app's asset folder (relative to the assets) to the target folder.
        public void CopyAssetFile(string dir, string targetPath)
        {
            CopyFolder(Path.Combine(Application.streamingAssetsPath, dir), targetPath);
        }

        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string folder in Directory.GetDirectories(source))
                CopyFolder(folder, Path.Combine(target, Path.GetFileName(folder)));
        }

        public bool DeleteFile(string filePath)
        {
            if (!File.Exists(filePath))
                return false;
            File.Delete(filePath);
            return true;
        }

        public void CreateShortcut(string id)
        {
            Shortcuts.Add(id);
        }
    }
}
