namespace GarreLor
{
    /// <summary>
    /// State of a load request; a new request waits.
    /// </summary>
    internal enum LoadStatus
    {
        Waiting,
    }
}
