namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 上传申请的应答
    /// </summary>
    public class UploadResponceBody
    {
    }
}
