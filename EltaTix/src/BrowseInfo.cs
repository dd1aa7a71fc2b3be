using System;
using System.Runtime.InteropServices;

namespace EltaTix
{
    // Win32 BROWSEINFO passed to SHBrowseForFolder; the strings are unmanaged buffers the caller frees.
    [StructLayout(LayoutKind.Sequential)]
    public struct BrowseInfo
    {
        public IntPtr hWndOwner;
        public IntPtr pidlRoot;
        public IntPtr pszDisplayName;
        public IntPtr lpszTitle;
        public int ulFlags;
        public IntPtr lpfn;
        public IntPtr lParam;
        public int iImage;
    }
}
