namespace ResTransfer.Common.RequestInterface
{
    public enum ResPlatform
    {
        ANDROID,
    }
}
