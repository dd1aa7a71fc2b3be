/*
 * Result record returned for one download request: ids, local path, version, platform, category,
 * style, error text and error code. Callers can build it directly, or it is copied from an
 * internal DownloadInfo. Both of those constructors start ErrorCode at NONE.
 */
namespace GarreLor
{
    public class DownloadData
    {
        /// <summary>
        /// Copied from DownloadInfo.downloadProgress by the internal constructor; the public
        /// constructors leave it null.
        /// </summary>
        public DownloadProgress downloadProgress;

        /// <summary>
        /// Leaves every property at its default. ErrorCode keeps the enum's default value and is
        /// not set explicitly here.
        /// </summary>
        public DownloadData()
        {
        }
        /// <summary>
        /// 构造返回数据
        /// </summary>
        /// <param name="id">Guid</param>
        /// <param name="resourceId">资源ResourceID</param>
        /// <param name="lod">lod值</param>
        /// <param name="version">版本号</param>
        /// <param name="localPath">本地路径</param>
        /// <param name="error">错误</param>
        /// <param name="resStyles">资源风格</param>
        /// <param name="isLocals">是否使用本地资源(走的本地资源)</param>
        /// <param name="platform">平台</param>
        /// <param name="lanbetecCate">资源类型</param>
        public DownloadData(string id, string resourceId, LODValue lod, string version, string localPath, string error, ResStyle resStyles = ResStyle.NONE, bool isLocals = false, string platform = "", string lanbetecCate= "")
        {
            // TaskID and downloadProgress stay null in this constructor; lanbetecCate feeds
            // VrLifeCategory and isLocals feeds isLocalNew.
            Id = id;
            ResourceId = resourceId;
            Lod = lod;
            Version = version;
            LocalPath = localPath;
            Error = error;
            resStyle = resStyles;
            isLocalNew = isLocals;
            Platform = platform;
            VrLifeCategory = lanbetecCate;
            // Set explicitly so that a newly built result reports no error until one is assigned.
            ErrorCode = ResFactoryErrorCode.NONE;
        }

        /// <summary>
        /// Copies the fields one by one from the DownloadInfo. ExactMatch, Url, Code, FileType and
        /// logoModel are not carried over, and isLocalNew stays false.
        /// </summary>
        internal DownloadData(DownloadInfo downloadInfo)
        {
            TaskID = downloadInfo.TaskID;
            Id = downloadInfo.Id;
            ResourceId = downloadInfo.ResourceId;
            Lod = downloadInfo.Lod;
            Version = downloadInfo.Version;
            LocalPath = downloadInfo.LocalPath;
            Error = downloadInfo.Error;
            resStyle = downloadInfo.ResStyle;
            Platform = downloadInfo.Platform;
            VrLifeCategory = downloadInfo.VrLifeCategory;
            downloadProgress = downloadInfo.downloadProgress;
            ErrorCode = ResFactoryErrorCode.NONE;
        }


        //GUid
        public string Id { get; set; }
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskID { get; set; }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string ResourceId { get; set; }
        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Error { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 平台
        /// </summary>
        public string Platform { get; set; }
        /// <summary>
        /// 资源类别
        /// </summary>
        public string VrLifeCategory { get; set; }
        /// <summary>
        /// 资源等级
        /// </summary>
        public LODValue Lod { get; set; }
        /// <summary>
        /// 资源风格
        /// </summary>
        public ResStyle resStyle { get; set; }
        /// <summary>
        /// 是否使用本地资源
        /// </summary>
        internal bool isLocalNew { get; set; }
        /// <summary>
        /// 错误码
        /// </summary>
        public ResFactoryErrorCode ErrorCode { get; set; }
    }
}
