/*
 * Virtual-table constraint operators, each a distinct bit from 2 to 64; EQ|GT is 6.
 */
namespace SQLiteWrapper
{
    public enum VirtualTableConstraintOperatorCodes
    {
        SQLITE_INDEX_CONSTRAINT_EQ = 2,
        SQLITE_INDEX_CONSTRAINT_GT = 4,
        SQLITE_INDEX_CONSTRAINT_LE = 8,
        SQLITE_INDEX_CONSTRAINT_LT = 16,
        SQLITE_INDEX_CONSTRAINT_GE = 32,
        SQLITE_INDEX_CONSTRAINT_MATCH = 64,
    }
}
