/*
 * Internal state for one queued download. It records who asked (Id, TaskID), what to fetch
 * (ResourceId, Lod, style, category, platform, engine version, file type and an optional
 * watermark), and what came back (Url, LocalPath, Version, Code, Error). IsSameResource and
 * IsSameUrl let callers spot duplicate requests. The computed FullName, FileFormat and FileName
 * derive the saved file name from Url, and DownProgress polls the progress delegate.
 */
namespace GarreLor
{
    internal class DownloadInfo
    {
        /// <summary>
        /// Polled by DownProgress; while it is null, progress reads as 0.
        /// </summary>
        public DownloadProgress downloadProgress;
        public DownloadMgr.DownloadFinished DownloadFinishCallback;

        /// <summary>
        /// Deduplication key: ResourceId, Lod, category, platform, Unity version, style, FileType
        /// and watermark. Id, TaskID, Url and ExactMatch are ignored. A watermark request never
        /// matches a plain one.
        /// </summary>
        public bool IsSameResource(DownloadInfo info)
        {
            // No constructor here sets FileType, so requests that never assign it compare on the
            // enum's default value.
            if (info.ResourceId == ResourceId &&
                info.Lod == Lod &&
                info.VrLifeCategory == VrLifeCategory &&
                info.Platform == Platform &&
                info.UnityVersion == UnityVersion &&
                info.ResStyle == ResStyle && 
                info.FileType == FileType &&
                EqualsLogoModel(info.logoModel))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// string.CompareTo is a culture-aware comparison, so this is true when the two Url strings
        /// sort as equal. Calling it when info.Url is null throws NullReferenceException.
        /// </summary>
        public bool IsSameUrl(DownloadInfo info)
        {
            if (info.Url.CompareTo(Url) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Every constructor sets Url to an empty string so that FullName and IsSameUrl can call
        /// string methods on it.
        /// </summary>
        public DownloadInfo()
        {
            Url = "";
        }

        public DownloadInfo(string id)
        {
            Id = id;
            Url = "";
        }

        /// <summary>
        /// logoModel is cleared, so IsSameResource treats a request built here as a plain,
        /// non-watermark one; FileType keeps its default.
        /// </summary>
        public DownloadInfo(
            string taskID,
            string id,
            string resourceId,
            string localFloder = "",
            string lanbeTecCategory = "",
            string platform = "",
            string unityVersion = "",
            LODValue lod = LODValue.LOD0,
            ResStyle resStyle = ResStyle.NONE,
            bool exactMatch = false)
        {
            TaskID = taskID;
            ResourceId = resourceId;
            LocalFloder = localFloder;
            Platform = platform;
            UnityVersion = unityVersion;
            VrLifeCategory = lanbeTecCategory;
            Id = id;
            Url = "";
            Lod = lod;
            ResStyle = resStyle;
            ExactMatch = exactMatch;
            logoModel = null;
        }
        /// <summary>
        /// 客户端传进来的id,标识返回数据
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskID { get; set; }

        /// <summary>
        /// 要下载的资源的ID
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// 文件类型，可以是模型，图片，视频等
        /// </summary>
        public FileType FileType { get; set; }

        /// <summary>
        /// 平台
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// 引擎的版本号
        /// </summary>
        public string UnityVersion { get; set; }

        public string VrLifeCategory { get; set; }

        /// <summary>
        /// 风格
        /// </summary>
        public ResStyle ResStyle { get; set; }

        /// <summary>
        /// 保存到Storage目录下的Mod或者Tex文件夹
        /// </summary>
        public string LocalFloder { get; set; }

        /// <summary>
        /// 下载路径
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 资源已下载到的本地的路径
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// 下载的资源的版本号
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 下载的资源的code
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 下载模型水印，此类型存在则代表要加水印
        /// </summary>
        public LogoModel logoModel { get; set; }

        /// <summary>
        /// 下载失败的返回信息
        /// </summary>
        public string Error { get; set; }


        public string FileName
        {
            get
            {
                return Id + FileFormat;
            }
        }

        /// <summary>
        /// LOD值
        /// </summary>
        public LODValue Lod { get; set; }
        /// <summary>
        /// 是精确匹配风格
        /// </summary>
        public bool ExactMatch { get; set; }



        /// <summary>
        /// 获取文件名
        /// </summary>
        public string FullName
        {
            get
            {
                // Backslashes become slashes so the last-slash split below works with either
                // separator.
                string tempUrl = Url.Replace("\\", "/");
                if (tempUrl.Contains("&size="))
                {
                    var indexOfSize = tempUrl.LastIndexOf("&");
                    tempUrl = tempUrl.Substring(0, indexOfSize);
                }
                if (tempUrl.Contains("?ver="))
                {
                    var indexVer = tempUrl.LastIndexOf("?");
                    tempUrl = tempUrl.Substring(0, indexVer);
                }
                var indexOfFileName = tempUrl.LastIndexOf("/") + 1;
                return tempUrl.Substring(indexOfFileName, tempUrl.Length - indexOfFileName);
            }
        }

        /// <summary>
        /// Two null logos match; a null logo never matches a non-null one.
        /// </summary>
        internal bool EqualsLogoModel(LogoModel other)
        {
            if (other == null)
            {
                return logoModel == null;
            }

            if (logoModel == null)
            {
                return false;
            }

            // ImageSizeValue and isAlwaysNew are not compared, so two logos that differ only in
            // those fields count as the same resource.
            if (logoModel.ResourceID == other.ResourceID &&
                logoModel.CameraPosition == other.CameraPosition &&
                logoModel.MultiLogoType == other.MultiLogoType &&
                logoModel.SizeValue == other.SizeValue)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 获取文件格式
        /// </summary>
        public string FileFormat
        {
            get
            {
                if (string.IsNullOrEmpty(FullName))
                {
                    return "";
                }
                // FullName has already dropped everything up to its last slash, so this usually
                // starts at 0 and namePart is the whole name.
                var indexOfPoint = System.Math.Max(FullName.LastIndexOf("/"), 0);
                string namePart = FullName.Substring(indexOfPoint, FullName.Length - indexOfPoint);
                // Unlike GetFileExtension, this cuts at the first dot: "b.tar.gz" gives ".tar.gz".
                // With no dot the index clamps to 0 and the whole name is returned, so "readme"
                // yields "readme".
                indexOfPoint = System.Math.Max(namePart.IndexOf("."), 0);
                return namePart.Substring(indexOfPoint, namePart.Length - indexOfPoint);
            }
        }

        public double DownProgress
        {
            get
            {
                if (downloadProgress != null)
                {
                    // The delegate is invoked on every read, so the value is live and not cached.
                    return downloadProgress();
                }
                return 0;
            }
        }
    }
}
