namespace SQLiteWrapper
{
    /// <summary>
    /// Selects which access check is asked for; these are alternatives, not combinable bits.
    /// </summary>
    public enum xAccessFlags
    {
        /// <summary>
        /// file exists
        /// </summary>
        EXISTS = 0,

        /// <summary>
        /// file is readable and writable
        /// </summary>
        READWRITE = 1,

        /// <summary>
        /// file is readable
        /// </summary>
        READ = 2
    }
}
