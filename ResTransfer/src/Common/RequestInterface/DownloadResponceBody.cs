namespace ResTransfer.Common.RequestInterface
{
    /// <summary>
    /// 下载申请的应答
    /// </summary>
    public class DownloadResponceBody
    {
    }
}
