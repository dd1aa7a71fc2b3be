// Stand-in for FreeImageAPI: FreeImage's load flags (the native values).
namespace FreeImageAPI
{
    public enum FREE_IMAGE_LOAD_FLAGS
    {
        GIF_PLAYBACK = 2,
    }
}
