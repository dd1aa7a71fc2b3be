namespace ResTransfer.RequestService
{
    /// <summary>
    /// 上传结果
    /// </summary>
    public class UploadFileResult
    {
        public bool bSuccess;
        public string FileUploadErrMsg;
        public string FileTag;
        public string LogoTag;
        public string DentryId;
        public string FileMime;
        public string FileMD5;
        public string FileExt;
        public string FileServerPath;
        public long FileSize;
    }
}
