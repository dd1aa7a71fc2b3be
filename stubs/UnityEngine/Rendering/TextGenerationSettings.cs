// Stand-in for Unity's engine (UnityEngine.dll): the settings a text is laid out with.
namespace UnityEngine
{
    public partial struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float lineSpacing;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public bool richText;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public Vector2 generationExtents;
    }
}
