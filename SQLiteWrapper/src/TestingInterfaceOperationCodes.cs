/*
 * Operation codes for a testing interface, with FIRST and LAST aliases marking the inclusive range
 * 5 to 19.
 */
namespace SQLiteWrapper
{
    public enum TestingInterfaceOperationCodes
    {
        /// <summary>
        /// FIRST shares 5 with PRNG_SAVE, so a bounds check reads op &gt;= 5 and op &lt;= 19, and
        /// Enum.ToString on 5 may return either name.
        /// </summary>
        SQLITE_TESTCTRL_FIRST = 5,
        SQLITE_TESTCTRL_PRNG_SAVE = 5,
        SQLITE_TESTCTRL_PRNG_RESTORE = 6,
        SQLITE_TESTCTRL_PRNG_RESET = 7,
        SQLITE_TESTCTRL_BITVEC_TEST = 8,
        SQLITE_TESTCTRL_FAULT_INSTALL = 9,
        SQLITE_TESTCTRL_BENIGN_MALLOC_HOOKS = 10,
        SQLITE_TESTCTRL_PENDING_BYTE = 11,
        SQLITE_TESTCTRL_ASSERT = 12,
        SQLITE_TESTCTRL_ALWAYS = 13,
        SQLITE_TESTCTRL_RESERVE = 14,
        SQLITE_TESTCTRL_OPTIMIZATIONS = 15,
        SQLITE_TESTCTRL_ISKEYWORD = 16,
        SQLITE_TESTCTRL_SCRATCHMALLOC = 17,
        SQLITE_TESTCTRL_LOCALTIME_FAULT = 18,
        SQLITE_TESTCTRL_EXPLAIN_STMT = 19,
        /// <summary>
        /// Shares 19 with EXPLAIN_STMT; keep it equal to the highest code so range checks cover
        /// every member.
        /// </summary>
        SQLITE_TESTCTRL_LAST = 19,
    }
}
