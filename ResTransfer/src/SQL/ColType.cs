namespace ResTransfer.SQL
{
    /// <summary>
    /// SQLite column types that CreateTable writes for the mapped properties.
    /// </summary>
    public enum ColType
    {
        INTEGER,
        REAL,
        TEXT,
    }
}
