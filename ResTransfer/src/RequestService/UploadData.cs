namespace ResTransfer.RequestService
{
    /// <summary>
    /// 一个待上传文件：本地路径、目标目录、文件或封面标签、作用域
    /// </summary>
    public class UploadData
    {
        public string LocalPath;
        public string DistPath;
        public string FileTag;
        public string LogoTag;
        public int Scope;
    }
}
