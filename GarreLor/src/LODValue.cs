namespace GarreLor
{
    /// <summary>
    /// Level of detail of a resource file; stored in the cache as the member name.
    /// </summary>
    public enum LODValue
    {
        LOD0,
        LOD_2048,
    }
}
