using System.IO;

namespace QuaroTia.Common
{
    /// <summary>
    /// 路径工具
    /// </summary>
    public static class PathUtil
    {
        /// <summary>
        /// The folder that holds the file.
        /// </summary>
        public static string GetFileParentPath(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }
    }
}
