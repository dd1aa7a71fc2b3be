// Stand-in for FreeImageAPI: the handle of a FreeImage bitmap.
using System;

namespace FreeImageAPI
{
    public struct FIBITMAP
    {
        private IntPtr data;

        public bool IsNull { get { return data == IntPtr.Zero; } }
    }
}
