// Stand-in for Unity's engine (UnityEngine.dll): ColorBlock, a selectable's tint per state
namespace UnityEngine.UI
{
    public partial struct ColorBlock
    {
        public Color normalColor { get; set; }

        public Color highlightedColor { get; set; }

        public Color pressedColor { get; set; }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                var block = new ColorBlock();
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
                block.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f);
                return block;
            }
        }
    }
}
