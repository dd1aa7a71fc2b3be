/*
 * Options for configuring virtual tables; the single option has value 1.
 */
namespace SQLiteWrapper
{
    public enum VirtualTableConfigurationOptions
    {
        SQLITE_VTAB_CONSTRAINT_SUPPORT = 1,
    }
}
