using System;
using System.Runtime.InteropServices;

namespace DevIL
{
    /// <summary>
    /// The native DevIL (IL) calls the loader makes. "DevIL" is mapped to the platform's library
    /// by PriviZo.dll.config.
    /// </summary>
    internal static class IlInterop
    {
        private const string DevILLibrary = "DevIL";

        [DllImport(DevILLibrary)]
        public static extern void ilInit();

        [DllImport(DevILLibrary)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilEnable(int mode);

        [DllImport(DevILLibrary)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilOriginFunc(int mode);

        [DllImport(DevILLibrary)]
        public static extern int ilGenImage();

        [DllImport(DevILLibrary)]
        public static extern void ilBindImage(int image);

        /// <summary>
        /// Type 0 (IL_TYPE_UNKNOWN) lets DevIL tell the format from the data.
        /// </summary>
        [DllImport(DevILLibrary)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilLoadL(int type, byte[] lump, int size);

        [DllImport(DevILLibrary)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilConvertImage(int destFormat, int destType);

        [DllImport(DevILLibrary)]
        public static extern int ilGetInteger(int mode);

        [DllImport(DevILLibrary)]
        public static extern IntPtr ilGetData();

        [DllImport(DevILLibrary)]
        public static extern void ilDeleteImages(int num, ref int images);
    }
}
