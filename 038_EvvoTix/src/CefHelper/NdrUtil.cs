namespace EvvoTix.CefHelper
{
    /// <summary>
    /// Settings shared by the web elements.
    /// </summary>
    public static class NdrUtil
    {
        /// <summary>
        /// The folder of the web tool packages (CefTools/Package).
        /// </summary>
        public static string PackageDir { get; private set; }

        public static void SetPackageDir(string packageDir)
        {
            PackageDir = packageDir;
        }
    }
}
