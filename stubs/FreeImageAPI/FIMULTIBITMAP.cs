// Stand-in for FreeImageAPI: the handle of a FreeImage multi-page bitmap.
using System;

namespace FreeImageAPI
{
    public struct FIMULTIBITMAP
    {
        private IntPtr data;

        public bool IsNull { get { return data == IntPtr.Zero; } }

        public void SetNull()
        {
            data = IntPtr.Zero;
        }
    }
}
