// Stand-in for Unity's engine (UnityEngine.dll): a font with no glyph images. A glyph's advance is estimated from the size: half of it
// for narrow (Latin) characters, all of it for wide (CJK) ones, as no font file is read.
namespace UnityEngine
{
    public partial class Font : Object
    {
        public int fontSize { get; private set; } = 16;

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font { name = fontname, fontSize = size };
        }

        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            size = size > 0 ? size : fontSize;
            info = new CharacterInfo { advance = Advance(ch, size) };
            return true;
        }

        internal static int Advance(char ch, int size)
        {
            return ch >= 0x2E80 ? size : (size + 1) / 2;
        }
    }
}
