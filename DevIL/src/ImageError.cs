namespace DevIL
{
    /// <summary>
    /// Why an image could not be loaded: unreadable data, or a side over the size limit.
    /// </summary>
    public enum ImageError
    {
        VfmRead = 1,
        ExceedLimit = 2
    }
}
