// Stand-in for Unity's engine (UnityEngine.dll): the running program as a Linux player, its folders and log event
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Application
    {
        const string companyName = "DefaultCompany";
        static string persistentPath;
        static string cachePath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string dataPath
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                string dir = entry != null ? Path.GetDirectoryName(entry.Location) : AppDomain.CurrentDomain.BaseDirectory;
                return dir.TrimEnd('/', '\\').Replace('\\', '/');
            }
        }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        // Tests may set these two (or the env variables UNITY_PERSISTENT_DATA_PATH / UNITY_TEMPORARY_CACHE_PATH); default ~/.config/unity3d/<company>/<product> and <tmp>/<company>/<product>.
        public static string persistentDataPath
        {
            get { return Existing(persistentPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d", companyName, productName)); }
            set { persistentPath = value; }
        }

        public static string temporaryCachePath
        {
            get { return Existing(cachePath ?? Environment.GetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH") ?? Path.Combine(Path.GetTempPath(), companyName, productName)); }
            set { cachePath = value; }
        }

        // The Launcher sets a Windows player, as tests may: it takes the code's Windows branches, which stubs/WindowsHost answers.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static bool isMobilePlatform { get { return false; } }

        public static string productName { get { return "PriviZo"; } }

        public static string unityVersion { get { return "2017.4.5f1"; } }

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static void OpenURL(string url)
        {
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    Process.Start(url);
                else
                    Process.Start("xdg-open", "\"" + url + "\"");
            }
            catch (Exception e)
            {
                Debug.LogError("OpenURL " + url + " failed: " + e.Message);
            }
        }

        public static void Quit()
        {
            EngineLoop.Quit();
        }

        static string Existing(string dir)
        {
            Directory.CreateDirectory(dir);
            return dir.Replace('\\', '/');
        }

        internal static void CallLogCallback(string condition, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(condition, Environment.StackTrace, type);
        }
    }
}
