/*
 * Numeric opcodes for file-control requests, numbered consecutively from 1 to 13 with no gaps or
 * repeats.
 */
namespace SQLiteWrapper
{
    /// <summary>
    /// Each member has an explicit value, so reordering or inserting members does not renumber
    /// existing opcodes.
    /// </summary>
    public enum StandardFileControlOpcodes
    {
        SQLITE_FCNTL_LOCKSTATE = 1,
        SQLITE_GET_LOCKPROXYFILE = 2,
        SQLITE_SET_LOCKPROXYFILE = 3,
        SQLITE_LAST_ERRNO = 4,
        SQLITE_FCNTL_SIZE_HINT = 5,
        SQLITE_FCNTL_CHUNK_SIZE = 6,
        SQLITE_FCNTL_FILE_POINTER = 7,
        SQLITE_FCNTL_SYNC_OMITTED = 8,
        SQLITE_FCNTL_WIN32_AV_RETRY = 9,
        SQLITE_FCNTL_PERSIST_WAL = 10,
        SQLITE_FCNTL_OVERWRITE = 11,
        SQLITE_FCNTL_VFSNAME = 12,
        SQLITE_FCNTL_POWERSAFE_OVERWRITE = 13,
    }
}
