namespace SQLiteWrapper
{   
    /// <summary>
    /// This enumeration contains the valid Authorizer return codes.
    /// </summary>
    public enum AuthorizerReturnCodes
    {
        /// <summary>
        /// Allowing an action is 0, which has no member here.
        /// </summary>
        SQLITE_DENY = 1,
        SQLITE_IGNORE = 2
    }

    /// <summary>
    /// Enumeration to define the possible extended result codes which are the default mode for new database 
    /// connections.
    /// </summary>
    public enum ExtendedResultCodes
    {
        /// <summary>
        /// Each extended code keeps the primary code in the low byte and a subcode above it, e.g.
        /// 10 | (1 &lt;&lt; 8) = 266. Masking with 0xFF gives back primary code 10.
        /// </summary>
        SQLITE_IOERR_READ =              (10 | (1 << 8)),
        SQLITE_IOERR_SHORT_READ =        (10 | (2 << 8)),
        SQLITE_IOERR_WRITE =             (10 | (3 << 8)),
        SQLITE_IOERR_FSYNC =             (10 | (4 << 8)),
        SQLITE_IOERR_DIR_FSYNC =         (10 | (5 << 8)),
        SQLITE_IOERR_TRUNCATE =          (10 | (6 << 8)),
        SQLITE_IOERR_FSTAT =             (10 | (7 << 8)),
        SQLITE_IOERR_UNLOCK =            (10 | (8 << 8)),
        SQLITE_IOERR_RDLOCK =            (10 | (9 << 8)),
        SQLITE_IOERR_DELETE =            (10 | (10 << 8)),
        SQLITE_IOERR_BLOCKED =           (10 | (11 << 8)),
        SQLITE_IOERR_NOMEM =             (10 | (12 << 8)),
        SQLITE_IOERR_ACCESS =            (10 | (13 << 8)),
        SQLITE_IOERR_CHECKRESERVEDLOCK = (10 | (14 << 8)),
        SQLITE_IOERR_LOCK =              (10 | (15 << 8)),
        SQLITE_IOERR_CLOSE =             (10 | (16 << 8)),
        SQLITE_IOERR_DIR_CLOSE =         (10 | (17 << 8)),
        SQLITE_IOERR_SHMOPEN =           (10 | (18 << 8)),
        SQLITE_IOERR_SHMSIZE =           (10 | (19 << 8)),
        SQLITE_IOERR_SHMLOCK =           (10 | (20 << 8)),
        SQLITE_IOERR_SHMMAP =            (10 | (21 << 8)),
        SQLITE_IOERR_SEEK =              (10 | (22 << 8)),
        /// <summary>
        /// Same layout with primary code 6: 6 | (1 &lt;&lt; 8) = 262. Masking with 0xFF gives 6.
        /// </summary>
        SQLITE_LOCKED_SHAREDCACHE =      (6 |  (1 << 8)),
        SQLITE_BUSY_RECOVERY =           (5 |  (1 << 8)),
        SQLITE_CANTOPEN_NOTEMPDIR =      (14 | (1 << 8)),
        SQLITE_CORRUPT_VTAB =            (11 | (1 << 8)),
        SQLITE_READONLY_RECOVERY =       (8 | (1 << 8)),
        SQLITE_READONLY_CANTLOCK =       (8 | (2 << 8))
    }

    /// <summary>
    /// The following enumeration defines flags that can be passed as the second parameter 
    /// to sqlite3_checkpoint_v2().
    /// </summary>
    public enum CheckpointOperationParameters
    {
        SQLITE_CHECKPOINT_PASSIVE = 0,  /* Do as much as possible w/o blocking */
        SQLITE_CHECKPOINT_FULL =    1,  /* Wait for writers, then checkpoint */
        SQLITE_CHECKPOINT_RESTART = 2  /* Like FULL but wait for for readers */
    }

    /// <summary>
    /// The following enumeration defines library version numbers.
    /// </summary>
    public enum CompileTimeLibraryVersionNumbers
    {
        /// <summary>
        /// The format is major*1000000 + minor*1000 + release, so 3007010 reads as 3.7.10.
        /// </summary>
        SQLITE_VERSION_NUMBER = 3007010
    }

    /// <summary>
    /// The following enumeration defines Conflict resolution modes.
    /// </summary>
    public enum ConflictResolutionModes
    {
        /// <summary>
        /// These are the native codes, not a sequence, so they must not be renumbered.
        /// </summary>
        SQLITE_ROLLBACK = 1,
        SQLITE_FAIL = 3,
        SQLITE_REPLACE = 5
    }

    /// <summary>
    /// The following enumeration defines constants that specify whether or not the data for prepared 
    /// statements will be copied.
    /// </summary>
    public enum ConstantsDefiningSpecialDestructorBehavior
    {
        STATIC = 0,
        /// <summary>
        /// -1 makes SQLite copy bound data before the bind call returns. With 0 the caller must
        /// keep the data unchanged until the statement no longer uses it.
        /// </summary>
        TRANSIENT = -1
    }

    /// <summary>
    /// The following enumeration defines valid Connection configuration options. These options are for the 
    /// SQLITE_DBCONFIG_ENABLE_FKEY, SQLITE_DBCONFIG_ENABLE_TRIGGER, and SQLITE_DBCONFIG_LOOKASIDE options 
    /// to a call to sqlite3_db_config().
    /// </summary>
    public enum DatabaseConnectionConfigurationOptions
    {
        SQLITE_DBCONFIG_LOOKASIDE =       1001,  /* int* int int */
        SQLITE_DBCONFIG_ENABLE_FKEY =     1002,  /* int int* */
        SQLITE_DBCONFIG_ENABLE_TRIGGER =  1003,  /* int int* */
    }

    /// <summary>
    /// The enumeration has constants that define valid xDeviceCharacteristics.
    /// </summary>
    public enum DeviceCharacteristics
    {
        /// <summary>
        /// Each value is a single bit, so traits combine with bitwise OR and are tested with AND.
        /// </summary>
        SQLITE_IOCAP_ATOMIC = 0x00000001,
        SQLITE_IOCAP_ATOMIC512 = 0x00000002,
        SQLITE_IOCAP_ATOMIC1K = 0x00000004,
        SQLITE_IOCAP_ATOMIC2K = 0x00000008,
        SQLITE_IOCAP_ATOMIC4K = 0x00000010,
        SQLITE_IOCAP_ATOMIC8K = 0x00000020,
        SQLITE_IOCAP_ATOMIC16K = 0x00000040,
        SQLITE_IOCAP_ATOMIC32K = 0x00000080,
        SQLITE_IOCAP_ATOMIC64K = 0x00000100,
        SQLITE_IOCAP_SAFE_APPEND = 0x00000200,
        SQLITE_IOCAP_SEQUENTIAL = 0x00000400,
        SQLITE_IOCAP_UNDELETABLE_WHEN_OPEN = 0x00000800,
        SQLITE_IOCAP_POWERSAFE_OVERWRITE = 0x00001000,
    }

    /// <summary>
    /// An enumeration of the locking levels used in the file objects.
    /// </summary>
    public enum FileLockingLevels
    {
        /// <summary>
        /// Levels rise in strength with their value, so numeric comparisons order them.
        /// </summary>
        SQLITE_NONE = 0,
        SQLITE_SHARED = 1,
        SQLITE_RESERVED = 2,
        SQLITE_PENDING = 3,
        SQLITE_EXCLUSIVE = 4
    }

    /// <summary>
    /// The following block enumerates the fundamental datatypes.
    /// </summary>
    public enum FundamentalDatatypes
    {
        SQLITE_INTEGER = 1,
        SQLITE_FLOAT = 2,
        SQLITE_BLOB = 4,
        SQLITE_NULL = 5,
        /// <summary>
        /// SQLITE_TEXT and SQLITE3_TEXT share value 3, so Enum.ToString and parsing cannot tell
        /// them apart.
        /// </summary>
        SQLITE_TEXT = 3,
        SQLITE3_TEXT = 3
    }

    /// <summary>
    /// The maximum xShmLock index.
    /// </summary>
    public enum MaximumxShmLockindex
    {
        /// <summary>
        /// Valid lock indices run from 0 to 7.
        /// </summary>
        SQLITE_SHM_NLOCK = 8   /* WAL mode defines the lock index range of the VFS. */
    }

    /// <summary>
    /// The following block enumerates various mutex types.
    /// </summary>
    public enum MutexTypes
    {
        SQLITE_MUTEX_FAST = 0,
        SQLITE_MUTEX_RECURSIVE = 1,
        SQLITE_MUTEX_STATIC_MASTER = 2,
        SQLITE_MUTEX_STATIC_MEM = 3,  /* sqlite3_malloc() */
        SQLITE_MUTEX_STATIC_OPEN = 4,  /* sqlite3BtreeOpen() */
        SQLITE_MUTEX_STATIC_PRNG = 5,  /* sqlite3_random() */
        SQLITE_MUTEX_STATIC_LRU = 6,  /* lru page list */
        /// <summary>
        /// SQLITE_MUTEX_STATIC_LRU2 and SQLITE_MUTEX_STATIC_PMEM share value 7, so the name from
        /// ToString is not fixed.
        /// </summary>
        SQLITE_MUTEX_STATIC_LRU2 = 7,  /* lru page list */
        SQLITE_MUTEX_STATIC_PMEM = 7,  /* sqlite3PageMalloc() */
    }
}
