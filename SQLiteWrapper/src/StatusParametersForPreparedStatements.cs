/*
 * Counter selectors for prepared-statement status, numbered 1 to 3.
 */
namespace SQLiteWrapper
{
    public enum StatusParametersForPreparedStatements
    {
        SQLITE_STMTSTATUS_FULLSCAN_STEP = 1,
        SQLITE_STMTSTATUS_SORT = 2,
        SQLITE_STMTSTATUS_AUTOINDEX = 3,
    }
}
