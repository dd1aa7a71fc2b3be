// Stand-in for FreeImageAPI: FreeImage's metadata models (the native values).
namespace FreeImageAPI
{
    public enum FREE_IMAGE_MDMODEL
    {
        FIMD_ANIMATION = 9,
    }
}
