namespace SQLiteWrapper
{
    /// <summary>
    /// The primary result codes the native calls return: OK for success, Row when a step has a row
    /// ready and Done when a statement has finished.
    /// </summary>
    public enum ResultCode
    {
        OK = 0,
        Row = 100,
        Done = 101
    }
}
