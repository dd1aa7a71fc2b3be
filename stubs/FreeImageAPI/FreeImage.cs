// Stand-in for FreeImageAPI: the calls into the native FreeImage library. On Linux FreeImage has no
// wide-character ("U") entry points, so those take the path through the narrow ones, which Mono
// marshals as UTF-8.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FreeImageAPI
{
    public static class FreeImage
    {
        private const string FreeImageLibrary = "FreeImage";

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetFileType")]
        public static extern FREE_IMAGE_FORMAT GetFileType(StringBuilder filename, int size);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_FIFSupportsReading")]
        public static extern bool FIFSupportsReading(FREE_IMAGE_FORMAT fif);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_OpenMultiBitmap")]
        public static extern FIMULTIBITMAP OpenMultiBitmapU(FREE_IMAGE_FORMAT fif, StringBuilder filename, bool create_new, bool read_only, bool keep_cache_in_memory, FREE_IMAGE_LOAD_FLAGS flags);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_CloseMultiBitmap")]
        private static extern bool CloseMultiBitmap(FIMULTIBITMAP bitmap, int flags);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetPageCount")]
        public static extern int GetPageCount(FIMULTIBITMAP bitmap);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_LockPage")]
        public static extern FIBITMAP LockPage(FIMULTIBITMAP bitmap, int page);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_UnlockPage")]
        public static extern void UnlockPage(FIMULTIBITMAP bitmap, FIBITMAP data, bool changed);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetWidth")]
        public static extern uint GetWidth(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetHeight")]
        public static extern uint GetHeight(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetPitch")]
        public static extern uint GetPitch(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetBits")]
        public static extern IntPtr GetBits(FIBITMAP dib);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetMetadata")]
        public static extern bool GetMetadata(FREE_IMAGE_MDMODEL model, FIBITMAP dib, string key, out FITAG tag);

        [DllImport(FreeImageLibrary, EntryPoint = "FreeImage_GetTagValue")]
        public static extern IntPtr GetTagValue(FITAG tag);

        // Closes the bitmap and clears the handle; false when it was already closed.
        public static bool CloseMultiBitmapEx(ref FIMULTIBITMAP bitmap)
        {
            bool result = false;
            if (!bitmap.IsNull)
            {
                result = CloseMultiBitmap(bitmap, 0);
                bitmap = new FIMULTIBITMAP();
            }
            return result;
        }
    }
}
