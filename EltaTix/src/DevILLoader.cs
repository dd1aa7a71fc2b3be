namespace EltaTix
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The native DevIL (IL) calls the inserters make to test that a file is a readable image.
    /// "DevIL" is mapped to the platform's library by PriviZo.dll.config.
    /// </summary>
    public static class DevILLoader
    {
        private const string DevILLibrary = "DevIL";

        public const uint IL_ORIGIN_SET = 0x0600;

        static DevILLoader()
        {
            ilInit();
        }

        [DllImport(DevILLibrary)]
        private static extern void ilInit();

        [DllImport(DevILLibrary)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilEnable(uint mode);

        [DllImport(DevILLibrary)]
        public static extern void ilGenImages(int num, uint[] images);

        [DllImport(DevILLibrary)]
        public static extern void ilBindImage(uint image);

        [DllImport(DevILLibrary)]
        public static extern void ilDeleteImages(int num, uint[] images);

        /// <summary>
        /// Type 0 (IL_TYPE_UNKNOWN) lets DevIL tell the format from the data.
        /// </summary>
        [DllImport(DevILLibrary)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool ilLoadL(uint type, byte[] lump, uint size);
    }
}
