/*
 * Sync-type flags: FULL (0x3) includes NORMAL's 0x2 bit, and DATAONLY (0x10) combines with either,
 * giving 0x12 or 0x13.
 */
namespace SQLiteWrapper
{
    public enum SynchronizationTypeFlags
    {
        SQLITE_SYNC_NORMAL = 0x00002,
        SQLITE_SYNC_FULL = 0x00003,
        SQLITE_SYNC_DATAONLY = 0x00010,
    }
}
