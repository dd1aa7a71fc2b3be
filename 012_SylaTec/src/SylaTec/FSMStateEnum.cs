namespace SylaTec
{
    /// <summary>
    /// Top-level editor state machine states.
    /// </summary>
    public enum FSMStateEnum
    {
        None = 0,
        Play = 1,
        Edit = 2,
    }
}
