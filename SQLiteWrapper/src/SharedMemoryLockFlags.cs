/*
 * Shared-memory lock flags, each a distinct bit, so LOCK|EXCLUSIVE combines to 10.
 */
namespace SQLiteWrapper
{
    public enum SharedMemoryLockFlags
    {
        SQLITE_SHM_UNLOCK = 1,
        SQLITE_SHM_LOCK = 2,
        SQLITE_SHM_SHARED = 4,
        SQLITE_SHM_EXCLUSIVE = 8
    }
}
