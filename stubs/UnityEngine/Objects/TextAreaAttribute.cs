// Stand-in for Unity's engine (UnityEngine.dll): shows a string field as a text area in the inspector.
namespace UnityEngine
{
    public partial class TextAreaAttribute : System.Attribute
    {
        public readonly int minLines;
        public readonly int maxLines;

        public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; }
    }
}
