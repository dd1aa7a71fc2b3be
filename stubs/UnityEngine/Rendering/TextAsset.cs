// Stand-in for Unity's engine (UnityEngine.dll): a text asset; its view entry gives the text ("fields": {"text": "..."}).
namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        public string text { get; private set; }
    }
}
