using UnityEngine;

namespace PriviZo.PPTSceneModule
{
    /// <summary>
    /// SylaTec's WWW helpers, with a synchronous read of a file's bytes from a local, device or
    /// http path.
    /// </summary>
    public class WWWUtility : SylaTec.WWWUtility
    {
        /// <summary>
        /// Blocks until the request ends; null when it fails.
        /// </summary>
        public static byte[] LoadBytesSync(string filePath)
        {
            using (var www = new WWW(filePath))
            {
                while (!www.isDone)
                { }
                if (string.IsNullOrEmpty(www.error))
                {
                    return www.bytes;
                }
                LogHelper.Log("WWW load bytes Error: " + www.error + "   " + filePath, LogHelper.LogType.WrongOperation);
            }
            return null;
        }
    }
}
