// Stand-in for Unity's engine (UnityEngine.dll): HorizontalOrVerticalLayoutGroup, the spacing and child options of a row or column layout
namespace UnityEngine.UI
{
    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        public bool childForceExpandWidth { get; set; } = true;

        public bool childForceExpandHeight { get; set; } = true;

        public bool childControlWidth { get; set; } = true;

        public bool childControlHeight { get; set; } = true;
    }
}
