namespace EltaTix
{
    /// <summary>
    /// Size of the pages a display template places (factor 1.0, 1.1 and 0.9).
    /// </summary>
    public enum PageSize
    {
        Normal,
        Big,
        Small
    }
}
