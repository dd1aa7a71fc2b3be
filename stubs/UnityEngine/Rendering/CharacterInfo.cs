// Stand-in for Unity's engine (UnityEngine.dll): a glyph's metrics.
namespace UnityEngine
{
    public partial struct CharacterInfo
    {
        public int advance { get; set; }
    }
}
