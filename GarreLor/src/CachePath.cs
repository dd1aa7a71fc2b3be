namespace GarreLor
{
    /// <summary>
    /// Cache folders. NONE and Cache stand for the whole cache.
    /// </summary>
    public enum CachePath
    {
        NONE,
        Cache,
        File,
        LocalFile,
        LoGo,
        Other,
        Plugin,
        Temp,
    }
}
