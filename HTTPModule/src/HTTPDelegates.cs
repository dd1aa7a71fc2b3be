namespace HTTPModule
{
    public delegate void OnNDRequestFinishedDelegate(NDHttpRequest request, NDHttpResponse response);

    public delegate void OnNDUploadProgressDelegate(NDHttpRequest request, long uploaded, long uploadLength);

    public delegate void OnNDDownloadProgressDelegate(NDHttpRequest request, int downloaded, int downloadLength);
}
