using System;
namespace PriviZo.TcpModule
{
    /// <summary>
    /// 文件下载补偿缓存信息
    /// </summary>
    [Serializable]
    public class FileDownloadInfo
    {
        /// <summary>
        /// 文件总长度
        /// </summary>
        public long totalLength;
        /// <summary>
        /// 已经下载了的文件长度
        /// </summary>
        public long downloaded;
        /// <summary>
        /// 文件下载 url 
        /// </summary>
        public string url;
        /// <summary>
        /// 文件下载存储 路径
        /// </summary>
        public string path;
        /// <summary>
        /// 下载的文件 缩略图路径
        /// </summary>
        public string thumbnailPath;
        /// <summary>
        /// 是否需要删除文件
        /// </summary>
        public bool delete;
    }
}
