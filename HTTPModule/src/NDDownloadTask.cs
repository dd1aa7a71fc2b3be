/// <summary>
/// A download task of ITaskDownloadManager's contract; the contract has no implementer, so the
/// task carries nothing yet.
/// </summary>
public class NDDownloadTask
{
}
