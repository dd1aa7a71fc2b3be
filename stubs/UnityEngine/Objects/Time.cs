// Stand-in for Unity's engine (UnityEngine.dll): the frame clock, advanced by EngineLoop.
namespace UnityEngine
{
    public static partial class Time
    {
        internal static double s_Time;
        internal static double s_FixedTime;
        internal static float s_DeltaTime;
        internal static bool s_InFixedStep;

        public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }

        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }

        public static float realtimeSinceStartup { get { return (float)EngineLoop.RealTime; } }

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedUnscaledDeltaTime { get { return timeScale > 0f ? fixedDeltaTime / timeScale : fixedDeltaTime; } }

        internal static void Reset()
        {
            s_Time = s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_InFixedStep = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
