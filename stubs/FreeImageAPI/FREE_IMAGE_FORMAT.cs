// Stand-in for FreeImageAPI: FreeImage's file formats (the native values; only the ones called are named).
namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT
    {
        FIF_UNKNOWN = -1,
    }
}
