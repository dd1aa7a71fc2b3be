// Stand-in for Unity's engine (UnityEngine.dll): a texture's size and sampling settings over a CPU pixel buffer (nothing reaches a GPU).
namespace UnityEngine
{
    public partial class Texture : Object
    {
        // Rows bottom-up, as Unity orders them.
        internal Color32[] pixels = new Color32[0];

        public virtual int width { get; set; }

        public virtual int height { get; set; }

        public FilterMode filterMode { get; set; }

        public TextureWrapMode wrapMode { get; set; }

        internal void Allocate(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }

        internal void Fill(Color c)
        {
            var c32 = Texture2D.To32(c);
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = c32;
        }

        // Copies src into this texture, scaled by nearest sampling when the sizes differ.
        internal void CopyFrom(Texture src)
        {
            if (src == null || src.width == 0 || src.height == 0 || src.pixels.Length == 0)
                return;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixels[y * width + x] = src.pixels[(y * src.height / height) * src.width + x * src.width / width];
        }
    }
}
