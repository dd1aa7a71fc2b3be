namespace ValsaRo
{
    /// <summary>
    /// The desktop editor's Android sender, with the file calls the mobile editor adds. Each is
    /// a call of the current activity's method of the same name.
    /// </summary>
    class AndroidSender : EltaTix.AndroidSender
    {
        public static bool DeleteFile(string filePath)
        {
            return SendMsg<bool>("DeleteFile", filePath);
        }

        public static void CreateShortcut(string id)
        {
            SendMsg("CreateShortcut", id);
        }

        /// <summary>
        /// Copies the app's asset folder dir to targetPath.
        /// </summary>
        public static void CopyAssetFile(string dir, string targetPath)
        {
            SendMsg("CopyAssetFile", dir, targetPath);
        }
    }
}
