// Stand-in for Unity's engine (UnityEngine.dll): the device of a player run without graphics
namespace UnityEngine
{
    public static partial class SystemInfo
    {
        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }

        public static bool supportsImageEffects { get { return true; } }
    }
}
