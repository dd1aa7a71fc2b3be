namespace EltaTix.CursorSystem
{
    /// <summary>
    /// 光标优先级
    /// </summary>
    public enum CursorPriority
    {
        CursorPriority_DefaultPriority = 0,
    }
}
