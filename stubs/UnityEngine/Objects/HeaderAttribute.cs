// Stand-in for Unity's engine (UnityEngine.dll): a heading above fields in the inspector.
namespace UnityEngine
{
    public partial class HeaderAttribute : System.Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }
}
