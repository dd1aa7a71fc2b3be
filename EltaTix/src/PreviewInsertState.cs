namespace EltaTix
{
    /// <summary>
    /// Where an insert from a preview window stands.
    /// </summary>
    public enum PreviewInsertState
    {
        Hide,
        DownLoaded,
        InsertComplet,
        InsertFalse
    }
}
