// Stand-in for Unity's engine (UnityEngine.dll): a blit copies the source's pixels into the destination (the material's shader is not run).
namespace UnityEngine
{
    public static partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            if (dest != null)
                dest.CopyFrom(source);
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
            Blit(source, dest);
        }
    }
}
