// Stand-in for Unity's engine (UnityEngine.dll): LayoutRebuilder; layouts are not recomputed, the RectTransform sizes stay as set
namespace UnityEngine.UI
{
    public partial class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
