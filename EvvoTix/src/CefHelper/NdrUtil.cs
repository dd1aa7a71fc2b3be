namespace EvvoTix.CefHelper
{
    // Settings shared by the web elements.
    public static class NdrUtil
    {
        // The folder of the web tool packages (CefTools/Package).
        public static string PackageDir { get; private set; }

        public static void SetPackageDir(string packageDir)
        {
            PackageDir = packageDir;
        }
    }
}
