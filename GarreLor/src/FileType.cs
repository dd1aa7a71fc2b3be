namespace GarreLor
{
    /// <summary>
    /// What a download fetches: a logo resolved from the preview list, or any other file.
    /// </summary>
    internal enum FileType
    {
        UnKnow,
        Logo,
    }
}
