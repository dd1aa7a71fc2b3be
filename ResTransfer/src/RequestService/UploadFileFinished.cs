namespace ResTransfer.RequestService
{
    public delegate void UploadFileFinished(UploadFileResult result);
}
