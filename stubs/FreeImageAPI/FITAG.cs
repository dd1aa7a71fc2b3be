// Stand-in for FreeImageAPI: the handle of a FreeImage metadata tag.
using System;

namespace FreeImageAPI
{
    public struct FITAG
    {
        private IntPtr data;
    }
}
