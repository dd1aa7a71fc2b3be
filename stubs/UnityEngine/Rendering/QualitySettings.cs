// Stand-in for Unity's engine (UnityEngine.dll): quality settings, kept as set.
namespace UnityEngine
{
    public static partial class QualitySettings
    {
        public static int antiAliasing { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
        }
    }
}
