namespace NDThreading
{
    /// <summary>
    /// Work a thread hands to Unity's main thread, with one argument.
    /// </summary>
    public delegate void ThreadDispatchDelegateArg(object arg);
}
