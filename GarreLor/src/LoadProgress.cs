namespace GarreLor
{
    /// <summary>
    /// Reads the current progress of a load, from 0 to 1.
    /// </summary>
    public delegate double LoadProgress();
}
