/*
 * Names the states of a download task as values 0 to 6, plus alias names that reuse them.
 */
namespace PriviZo.Network.ContentManager
{
    /// <summary>
    /// Lifecycle states of a download task.
    /// </summary>
    public enum DownloadStatus
    {
        Wait = 0,
        Downloading = 1,
        Pause = 2,
        Complete = 3,
        Error = 4,
        Remove = 5,
        NotDownloaded = 6,
        /// <summary>
        /// Aliases share numbers, so Success, Downloaded and Complete compare equal.
        /// </summary>
        Waiting = Wait,
        Success = Complete,
        Downloaded = Complete,
        Failed = Error,
        downloadFail = Error,
        notDownloaded = NotDownloaded,
    }
}
