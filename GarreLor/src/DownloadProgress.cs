namespace GarreLor
{
    /// <summary>
    /// Reads the current progress of a download, from 0 to 1.
    /// </summary>
    public delegate double DownloadProgress();
}
