namespace EvvoTix.CefHelper
{
    /// <summary>
    /// Sets up the embedded browser the web elements show their pages in; the set-up itself is the
    /// login pages' one, done once per process.
    /// </summary>
    public static class CefHelper
    {
        public static void InitializeCef()
        {
            RallaTor.Scripts.Patch.CefHelper.InitializeCef();
        }
    }
}
