namespace GarreLor
{
    /// <summary>
    /// Called when a load request has finished.
    /// </summary>
    public delegate void DelegateLoadFinished(LoadData data);
}
