namespace GarreLor
{
    /// <summary>
    /// Kind of file a resource entry names; NONE lets the download pick the platform file, then
    /// config, then source.
    /// </summary>
    public enum FileCategory
    {
        NONE,
        CONFIG_FILE,
        SOURCE_FILE,
        UNITY_PACKAGE,
        Custem,
    }
}
